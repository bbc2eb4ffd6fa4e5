/*
 * Fades an AudioSource in or out by rate each frame: the volume climbs to 1 while playing and
 * falls to 0 after a stop request, and then the source stops. AlterSoundState chooses the
 * direction.
 */
using UnityEngine;

public class SoundModuleScript : MonoBehaviour {

	bool playing = false;
	public float rate;

	// Use this for initialization
	void Start () {
		// Taking the source's state at start means a source that is already playing fades up
		// instead of down.
		playing = GetComponent<AudioSource> ().isPlaying;
	}
	
	// Update is called once per frame
	void Update () {
		if (playing && GetComponent<AudioSource> ().volume < 1) {
			if(GetComponent<AudioSource> ().volume + rate > 1){
				GetComponent<AudioSource> ().volume = 1;
			}
			else{
				GetComponent<AudioSource> ().volume += rate;
			}
		}
		else if (!playing && GetComponent<AudioSource> ().volume > 0) {
			if(GetComponent<AudioSource> ().volume - rate < 0){
				GetComponent<AudioSource> ().volume = 0;
				GetComponent<AudioSource> ().Stop();
			}
			else{
				GetComponent<AudioSource> ().volume -= rate;
			}
		}
	}

	public void AlterSoundState(bool var){
		if (!var) {
			playing = false;
		} 
		else {
			// Calling Play also restarts a clip that is still fading out.
			GetComponent<AudioSource>().Play();
			playing = true;
		}
	}
}
