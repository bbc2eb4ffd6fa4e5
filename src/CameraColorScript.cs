/*
 * Moves the camera after the player and, once it is unstopped, fades the background and a screen
 * mask toward a storm or drought color. Both flags are set from outside, by the water controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraColorScript : MonoBehaviour {

	public Color drought;
	public Color storm;
	private bool raining;

	/// <summary>
	/// Starts stopped, so the colors hold until the water controller unstops it.
	/// </summary>
	private bool stopped = true;

	public float rate;

	private Image mask;
	private GameObject player;

	public float followSpeed;
	public float distance;

	// Use this for initialization
	void Start () {
		mask = GameObject.Find ("Canvas/Mask").GetComponent<Image> ();

		player = GameObject.Find ("Player");
	}
	
	// Update is called once per frame
	void Update () {
		if (!stopped) {
			if (raining) {
				// Lerping by deltaTime times rate each frame closes a fraction of the remaining
				// gap, so the color eases in rather than arriving at a fixed time.
				GetComponent<Camera>().backgroundColor = Color.Lerp(GetComponent<Camera>().backgroundColor, storm, Time.deltaTime * rate);
				// The mask lerps from the camera color that was just updated, so it stays a step
				// ahead of the background.
				mask.color = Color.Lerp(GetComponent<Camera>().backgroundColor, storm, Time.deltaTime * rate);
			}
			else{
				GetComponent<Camera>().backgroundColor = Color.Lerp(GetComponent<Camera>().backgroundColor, drought, Time.deltaTime * rate);
				mask.color = Color.Lerp(GetComponent<Camera>().backgroundColor, drought, Time.deltaTime * rate);
			}
		}

		// Eases only x toward the player's x plus distance; y and z stay where they are.
		transform.position = Vector3.Lerp (transform.position, new Vector3 (player.transform.position.x + distance, transform.position.y, transform.position.z), Time.deltaTime * followSpeed);
	}

	public void SetStopped(bool var){
		stopped = var;
	}

	public void SetRaining(bool var){
		raining = var;
	}
}
