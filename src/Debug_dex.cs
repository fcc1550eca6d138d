/*
 * Plays two bounce clips in turn, switching clip on each play_bounce call.
 */
using UnityEngine;

public class Debug_dex : MonoBehaviour
{
	
	public void play_bounce()
	{
		source.PlayOneShot(bounceIterator?bounceA:bounceB,1f);
		bounceIterator = !bounceIterator;
	}
	
	public AudioSource source;
	public AudioClip bounceA;
	public AudioClip bounceB;
	bool bounceIterator;
	
}
