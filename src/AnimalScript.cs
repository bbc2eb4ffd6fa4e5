/*
 * Moves an animal right at a constant speed and cycles its run sprites while it is alive; killing
 * it stops that logic and removes its collider.
 */
using UnityEngine;

public class AnimalScript : MonoBehaviour {

	public float speed;
	public Sprite[] run;
	public float animtime;

	private float timer;
	private int tracker;
	public float spawnHeight;

	private bool alive = true;

	// Use this for initialization
	void Start () {
		timer = animtime;
	}
	
	// Update is called once per frame
	void Update () {
		if(alive){
			GetComponent<Rigidbody2D>().velocity = new Vector3(speed,0,0);

			timer -= Time.deltaTime;
			
			// Every animtime seconds the frame index advances, wrapping to 0 after the last
			// sprite.
			if(timer <= 0){
				if(tracker+1 < run.Length){
					tracker++;
				}
				else{
					tracker = 0;
				}
				
				GetComponent<SpriteRenderer>().sprite = run[tracker];
				
				
				timer = animtime;
			}
		}
	}

	public void Kill(){
		alive = false;
		// Without its collider, the animal no longer sets off spear triggers.
		Destroy (GetComponent<BoxCollider2D> ());
	}
}
