/*
 * Eases an Image's color each frame toward a storm or drought color, chosen by a raining flag that
 * is set from outside and starts false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorFadeScript : MonoBehaviour {

	public Color drought;
	public Color storm;
	private bool raining;

	public float rate;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		if (raining) {
			GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, storm, Time.deltaTime * rate);
		}
		else{
			GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, drought, Time.deltaTime * rate);
		}
	}

	public void SetRaining(bool var){
		raining = var;
	}
}
