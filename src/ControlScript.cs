/*
 * Keeps the water level that drives the game: rain fills it, drought drains it, and an empty bar
 * kills the player. The bar slides vertically to show the level, and switching rain on or off also
 * updates the camera, the sun image and the sound. Spear hits call in to start rain and lengthen
 * it through a countdown timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlScript : MonoBehaviour {

	CameraColorScript camScript;

	bool raining = false;
	bool stopped = true;

	public float capacity;
	public float water = 0;

	float rainTimer = -1;

	public float acquisitionRate;
	public float depletionRate;

	float maxY;
	float minY;
	public float slideDistance;
	float translation;

	Vector3 curPos;
	Vector3 targetPos;

	Camera cam;

	SoundControlScript sControl;

	public GameObject place;

	bool gameOver = false;

	// Use this for initialization
	void Start () {
		cam = GameObject.Find ("Camera").GetComponent<Camera> ();
		camScript = cam.GetComponent<CameraColorScript> ();

		curPos = transform.position;

		// The bar moves between minY and minY plus slideDistance.
		minY = curPos.y;
		maxY = minY + slideDistance;

		// This is water units per world unit: with capacity 100 and slideDistance 5 it is 20, so
		// water 50 puts the bar 2.5 above minY.
		translation = capacity / slideDistance;

		targetPos = new Vector3 (place.transform.position.x, water / translation + minY, place.transform.position.z);

		sControl = GameObject.Find ("SoundControl").GetComponent<SoundControlScript> ();
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = Vector3.Lerp (transform.position, targetPos, Time.deltaTime * 10);

		if (!stopped) {
			// Water changes by a fixed amount each frame, clamped to the range 0 to capacity.
			if (raining) {
				if(water + acquisitionRate > capacity){
					water = capacity;
				}
				else{
					water += acquisitionRate;
				}
			}
			else{
				if(water - depletionRate < 0){
					water = 0;

					// gameOver keeps Die from being called on every frame the bar stays empty.
					if(!gameOver){
					GameObject.Find ("Player").GetComponent<PlayerScript>().Die();
					gameOver = true;
					}
				}
				else{
					water -= depletionRate;
				}
			}
		}

		targetPos = new Vector3 (place.transform.position.x, water / translation + minY, place.transform.position.z);

		// A value of -1 means no countdown is running; when a countdown runs out, drought starts
		// again.
		if (rainTimer > 0) {
			rainTimer -= Time.deltaTime;
			
			if(rainTimer <= 0){
				rainTimer = -1;
				CommenceDrought();
			}
		}
	}

	public void SetRaining(bool var){
		raining = var;
		camScript.SetRaining (var);
		GameObject.Find ("Canvas/Sun").GetComponent<ColorFadeScript> ().SetRaining (var);

		if (var) {
			sControl.TransitionToRain();
			// Sets the flash image to white each time rain starts.
			GameObject.Find("Canvas/Flash").GetComponent<Image>().color = Color.white;
		}
		else{
			sControl.TransitionToDrought();
		}
	}

	public void SetStopped(bool var){
		stopped = var;
		camScript.SetStopped (var);
	}

	public void KillFirstQuarry(){
		SetStopped (false);
		SetRaining (true);
		camScript.SetStopped (false);
		camScript.SetRaining (true);
		// rainTimer is -1 before this, so adding 20 leaves 19 seconds of rain.
		IncrementTimer (20);
	}

	public void KillQuarry(){
		SetRaining (true);
		// If no countdown is running the timer is -1, so a kill gives 9 seconds; during rain it
		// adds 10 seconds to whatever remains.
		IncrementTimer (10);
	}

	public void CommenceDrought(){
		SetRaining (false);
	}

	public void IncrementTimer(float time){
		rainTimer += time;
	}
}
