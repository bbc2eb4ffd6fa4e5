/*
 * Switches the two sound modules as a pair: each transition calls AlterSoundState with true on one
 * module and false on the other.
 */
using UnityEngine;

public class SoundControlScript : MonoBehaviour {

	public SoundModuleScript rain;
	public SoundModuleScript drought;

	public void TransitionToRain(){
		rain.AlterSoundState (true);
		drought.AlterSoundState (false);
	}

	public void TransitionToDrought(){
		rain.AlterSoundState (false);
		drought.AlterSoundState (true);
	}
}
