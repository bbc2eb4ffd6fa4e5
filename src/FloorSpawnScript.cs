/*
 * Builds an endless floor: a trigger child of each floor segment spawns the next segment when the
 * player enters it.
 */
using UnityEngine;

public class FloorSpawnScript : MonoBehaviour {

	public GameObject prefab;
	public GameObject creator;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.gameObject.name == "Player") {
			// The new segment is placed 50.2 units right of this trigger's parent segment.
			GameObject replace = (GameObject)Instantiate(prefab, new Vector2(gameObject.transform.parent.transform.position.x + 50.2f, gameObject.transform.parent.transform.position.y), gameObject.transform.parent.transform.rotation);
			// The new segment records this one as its creator, so this segment is destroyed once
			// the player reaches the new one's trigger.
			replace.transform.GetChild(0).GetComponent<FloorSpawnScript>().creator = gameObject.transform.parent.gameObject;

			if(creator != null){
				Destroy(creator);
			}
		}
	}
}
