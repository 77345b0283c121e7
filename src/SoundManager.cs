/*
 * Plays crash, tire skid and fence hit clips as one-shots on the attached AudioSource.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioClip sndCrash;
	public AudioClip sndTireSkid;
	public AudioClip sndFenceHit;

	public void playTireSkid() 
	{
		audio.PlayOneShot (sndTireSkid);
	}

	public void playCrash() 
	{
		audio.PlayOneShot (sndCrash);
	}

	public void playFenceHit() {
		audio.PlayOneShot (sndFenceHit);
	}


}
