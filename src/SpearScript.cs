/*
 * Each thrown spear sticks to the first animal it touches; the static fields hold the hunt state
 * shared by all spears and read by the credits scene. The first hit marks that animal as the
 * quarry and starts the rain, and later hits on animals with the quarry's name extend the rain and
 * add kills.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpearScript : MonoBehaviour {

	public static GameObject target;
	public static bool marked = false;
	public static int kills = 0;
	public static Sprite targetSprite;

	ControlScript control;

	// Use this for initialization
	void Start () {
		control = GameObject.Find ("Canvas/WaterBar").GetComponent<ControlScript> ();

		// Spears that hit nothing are removed after 10 seconds.
		Invoke ("RemoveIfMissed", 10);
	}

	void RemoveIfMissed(){
		// A spear stuck in an animal stays with it.
		if(transform.parent == null){
			Destroy (gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {

	}

	void OnTriggerEnter2D(Collider2D col){
		if(col.gameObject.tag == "Animal"){
			if(!marked){
				MarkQuarry(col.gameObject);
				AttachSpear(col.gameObject);
			}
			else{
				// The match is by name, so any animal with the same name counts, not only the
				// marked object.
				if(col.gameObject.name == target.name){
					control.KillQuarry();
					kills++;

					AttachSpear(col.gameObject);
				}
				else{
					AttachSpear(col.gameObject);
				}
			}
		}
	}

	void MarkQuarry(GameObject col){
		target = col;
		// Shows the quarry's sprite and a crosshair in the UI.
		GameObject.Find ("Canvas/SpriteTarget").GetComponent<SpriteRenderer> ().enabled = true;
		GameObject.Find ("Canvas/Crosshair").GetComponent<Image> ().enabled = true;

		GameObject.Find ("Canvas/SpriteTarget").GetComponent<SpriteRenderer> ().sprite = target.GetComponent<SpriteRenderer> ().sprite;
		targetSprite = target.GetComponent<SpriteRenderer> ().sprite;

		marked = true;

		control.KillFirstQuarry();
		// The first hit also counts as a kill.
		kills++;
	}

	void KillQuarry(){

	}

	void AttachSpear(GameObject animal){
		transform.parent = animal.transform;
		
		// Removing the collider and body stops further triggers and lets the spear ride along with
		// the animal.
		Destroy (GetComponent<BoxCollider2D> ());
		Destroy (GetComponent<Rigidbody2D> ());
		
		animal.GetComponent<AnimalScript> ().Kill ();
	}
}
