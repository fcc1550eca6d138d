/*
 * Plays a timed warp effect on this object's renderer: after go, a coroutine waits, shows the
 * chosen texture, flickers it against a second set, then shrinks and hides it. The coroutine only
 * sets flags and FixedUpdate reads them each physics step to ease scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class warp_ctrl : MonoBehaviour
{
	public int index;
	public Texture[] textures;
	public Texture[] textures_B;
	private float scaleMod = 1.0f;
	private float scaleZ = 0.01f;
	private float initScale;
	private bool lerp;
	private bool shrink;

    // Use this for initialization
    void Start ()
    {
		initScale = transform.localScale.x;
		GetComponent<Renderer>().enabled = false;
	}
	
	public void go(float extraDelay, int setIndex)
	{
		index = setIndex;
		// A second go before the first finishes runs two coroutines sharing index and flags.
		StartCoroutine (swap (extraDelay));
	}

	IEnumerator swap(float extraDelay)
	{
		yield return new WaitForSeconds (3f + extraDelay);
		// index must be valid in both textures and textures_B.
		GetComponent<Renderer>().material.mainTexture = textures[index];
		GetComponent<Renderer>().enabled = true;
		lerp = true;
		yield return new WaitForSeconds (0.3f);
		lerp = false;
		for(int i = 0; i < 3; i++)
		{
			yield return new WaitForSeconds (1f);
			GetComponent<Renderer>().material.mainTexture = textures_B[index];
			yield return new WaitForSeconds (1f);
			GetComponent<Renderer>().material.mainTexture = textures[index];
		}
		shrink = true;
		yield return new WaitForSeconds (1f);
		GetComponent<Renderer>().enabled = false;
		shrink = false;
		// Reset so the next go starts at full size.
		scaleMod = 1.0f;
		scaleZ = 0.01f;
	}

	void FixedUpdate()
	{
		if(lerp)
		{
			// Inside FixedUpdate, Time.deltaTime gives the physics step, so depth eases toward 0.6
			// while lerp holds, then back toward 0.1.
			scaleZ = Mathf.Lerp(scaleZ, 0.6f, Time.deltaTime * 16);
		}
		else
		{
			scaleZ = Mathf.Lerp(scaleZ, 0.1f, Time.deltaTime * 4);
		}

		// Each physics step takes 0.2 off, so five steps reach zero; the 0.1 margin keeps float
		// drift from taking a sixth step to -0.2 (a mirrored fifth-size warp).
		if(shrink && scaleMod > 0.1f)
		{
			scaleMod -= 0.2f;
		}

		// scaleMod scales every axis, so reaching zero collapses the whole object.
		transform.localScale = new Vector3(1 * initScale * scaleMod, 1 * initScale * scaleMod, scaleZ * initScale * scaleMod);
	}
}
