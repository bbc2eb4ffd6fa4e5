/*
 * Controls the runner: holding d pushes it right, the mouse buttons throw spears, s reloads one
 * spear, and sprites cycle by speed or play a death sequence. Ammo is kept here and mirrored in
 * the spear count UI. The water controller calls Die, which freezes the player and loads scene 1
 * after five seconds.
 */
using UnityEngine;
using System.Collections;

public class PlayerScript : MonoBehaviour {

	public float moveForce;

	Vector2 moveVelocity;

	public float jumpForce;

	Vector2 jumpVelocity;

	bool grounded = true;

	public float maxSpeed;
	public GameObject spear;

	bool canMove = true;

	/// <summary>
	/// Ranges from 0 to 5 and starts at 3, matching the UI's starting count.
	/// </summary>
	float ammo = 3;

	AmmoCountScript acs;

	public float reloadTime;

	// Use this for initialization
	void Start () {
		moveVelocity = new Vector2 (moveForce, 0);
		jumpVelocity = new Vector2 (0, jumpForce);

		acs = GameObject.Find ("Canvas/Spears").GetComponent<AmmoCountScript> ();

		timer = animtime;
	}

	public Sprite[] run;
	public Sprite[] death;
	public float animtime;
	
	float timer;
	int tracker;
	bool dead;
	
	// Update is called once per frame
	void Update () {
		// Above 0.1 horizontal speed the run frames cycle; at or below it, the first death frame
		// stands in as the still pose and the run cycle resets.
		if (GetComponent<Rigidbody2D> ().velocity.x > 0.1 && !dead) {
			timer -= Time.deltaTime;
			
			if (timer <= 0) {
				if (tracker + 1 < run.Length) {
					tracker++;
				} else {
					tracker = 0;
				}
				
				GetComponent<SpriteRenderer> ().sprite = run [tracker];
				
				timer = animtime;
			}
		} else if (GetComponent<Rigidbody2D> ().velocity.x <= 0.1 && !dead) {
			timer = animtime;
			tracker = 0;
			
			GetComponent<SpriteRenderer> ().sprite = death [0];
		}
		else if(dead){
			timer -= Time.deltaTime;
			if(timer <= 0){
				// Death frames play once, each shown, and the animation halts on the last.
				if(tracker+1 < death.Length){
					tracker++;
					GetComponent<SpriteRenderer>().sprite = death[tracker];
					
					timer = animtime;
				}
			}
		}

		if (Input.GetKey ("d")) {
			// Force is only added while speed is below maxSpeed, which caps how fast input can
			// accelerate the player.
			if (GetComponent<Rigidbody2D> ().velocity.x < maxSpeed && canMove && grounded) {
				GetComponent<Rigidbody2D>().AddForce (moveVelocity);
			}
		}

		if (Input.GetMouseButtonDown (0) && ammo > 0 && grounded && canMove) {
			ammo--;
			acs.RemoveCount ();

			GameObject spr = (GameObject)Instantiate (spear, transform.position, spear.transform.rotation);
			// The spear takes on the player's motion, scaled by 50 in x and 150 in y, before the
			// fixed throw force is added.
			spr.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (GetComponent<Rigidbody2D> ().velocity.x * 50, GetComponent<Rigidbody2D> ().velocity.y * 150));
			// Left click gives the shorter throw.
			spr.GetComponent<Rigidbody2D>().AddForce (new Vector2(160, 320));
		}

		if (Input.GetMouseButtonDown (1) && ammo > 0 && grounded && canMove) {
			ammo--;
			acs.RemoveCount ();
			
			GameObject spr = (GameObject)Instantiate (spear, transform.position, spear.transform.rotation);
			spr.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (GetComponent<Rigidbody2D> ().velocity.x * 50, GetComponent<Rigidbody2D> ().velocity.y * 150));
			// Right click adds a force half again as large on both axes, so the throw goes
			// farther.
			spr.GetComponent<Rigidbody2D>().AddForce (new Vector2(240, 480));
		}

		// Ammo rises at once, but the UI image only appears when the reload ends.
		if (Input.GetKeyDown ("s") && ammo + 1 <= 5 && grounded && canMove) {
			ammo++;

			canMove = false;
			// Movement and throwing stay locked for reloadTime seconds.
			Invoke ("EnableMovement", reloadTime);
		}
	}

	void OnCollisionStay2D(Collision2D col){
		if(col.gameObject.tag == "Floor"){
			grounded = true;
		}
	}

	void EnableMovement(){
		acs.AddCount ();
		// Movement stays locked if the player died during the reload.
		canMove = !dead;
	}

	public void Die(){
		canMove = false;
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);

		GetComponent<SpriteRenderer> ().sprite = death [0];
		tracker = 0;
		// The death frames then advance from index 0 every animtime seconds in Update.
		timer = animtime;
		dead = true;

		StartCoroutine (LoadCredits ());
	}

	IEnumerator LoadCredits(){
		yield return new WaitForSeconds (5);

		Application.LoadLevel (1);
	}
}
