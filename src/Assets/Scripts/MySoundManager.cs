/*
 * Plays the scene's sound effects through three serialized audio sources: one-shot clips on
 * audioSource, a warning source that is started and stopped on demand, and a looping source whose
 * clip is swapped on each call. The ComType and securityAccident overloads only map an enum value
 * to a clip and forward it to the one-shot PlaySound.
 */
using UnityEngine;

public class MySoundManager : SingletonMonoBehaviour<MySoundManager> 
{


	public AudioClip boardIn;
	public AudioClip deviceIn;
	public AudioClip lanIn;
	public AudioClip fanClip;
	public AudioClip powerClip;
	public AudioClip warningClip;
	public AudioClip callClip;
	public AudioClip sparkClip;
	public AudioClip fallDownClip;
	public AudioClip fireOnClip;
	public securityAccident accident;
	


	[Space(12f)]
	[SerializeField]
	private AudioSource audioSource;
	[SerializeField]
	private AudioSource acWarning;
	[SerializeField]
	private AudioSource audioLoop;

	public void PlaySound(AudioClip clip)
	{
		audioSource.PlayOneShot (clip);
	}

	public void PlayWarning(bool play)
	{
		if (play)
			acWarning.Play ();
		else
			acWarning.Stop ();
	}

	public void PlaySound(ComType type)
	{
		// Cabinet and any unlisted type play nothing; only Device and Board have clips.
		switch (type) {
		case ComType.Cabinet:
			break;
		case ComType.Device:
			PlaySound (deviceIn);
			break;
		case ComType.Board:
			PlaySound (boardIn);
			break;
		default:
			break;
		}
	}

	public void PlaySecuritySound(securityAccident security)
	{
		switch (security) {
		case securityAccident.spark:
			PlaySound (sparkClip);
			break;
		case securityAccident.fallDown:
			PlaySound (fallDownClip);
			break;
		case securityAccident.fireOn:
			PlaySound (fireOnClip);
			break;
		default:
			break;
		}
	}

	public void PlaySoundLoop(AudioClip clip)
	{
		// Replaces whatever clip was looping, so this source plays one loop at a time.
		audioLoop.clip = clip;
		audioLoop.loop = true;
		audioLoop.Play ();
	}

	public void StopPlayLoop()
	{
		audioLoop.Stop ();
	}
}
