/*
 * Holds an animation index and a frame index, with no behaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class animationControl : MonoBehaviour {
	public int animationIndex;
	public int frameIndex;
}
