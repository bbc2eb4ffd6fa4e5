/*
 * Credits scene: shows the kill count and the quarry's sprite, then after time seconds clears the
 * hunt state shared through the spear class and loads scene 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CreditControlScript : SpearScript {

	public float time;

	// Use this for initialization
	void Start () {
		GameObject.Find ("Canvas/Count").GetComponent<Text> ().text = kills.ToString ();
		GameObject.Find ("Canvas/Image").GetComponent<Image> ().sprite = CreditControlScript.targetSprite;

		StartCoroutine (RestartGame ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator RestartGame(){
		yield return new WaitForSeconds(time);

		// Reset here so the next run starts with no quarry marked and zero kills.
		kills = 0;

		CreditControlScript.target = null;
		CreditControlScript.marked = false;
		CreditControlScript.targetSprite = null;

		Application.LoadLevel (0);
	}
}
