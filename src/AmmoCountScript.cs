/*
 * Shows the spear count as up to five UI images, toggling them each time the count is raised or
 * lowered.
 */
using UnityEngine;
using UnityEngine.UI;
public class AmmoCountScript : MonoBehaviour {

	int count = 3;

	// Use this for initialization
	void Start () {
		HandleImages ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void AddCount(){
		count++;
		HandleImages ();
	}

	public void RemoveCount(){
		count--;
		HandleImages ();
	}

	public void HandleImages(){
		// Images are named 1 to 5 under the spears object, so with count 3, images 1 to 3 show and
		// 4 and 5 hide.
		for (int x = 1; x <= 5; x++) {
			if(x <= count){
				GameObject obj = GameObject.Find("Canvas/Spears/"+x);
				obj.GetComponent<Image>().enabled = true;
			}
			else{
				GameObject obj = GameObject.Find("Canvas/Spears/"+x);
				obj.GetComponent<Image>().enabled = false;
			}
		}
	}
}
