/*
 * Holds a cube's links in a creature's tree and its animation data, with no behaviour of its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class creatureCube : MonoBehaviour {
	public GameObject parent_;
	/// <summary>
	/// Starts empty rather than null.
	/// </summary>
	public List<GameObject> children_ = new List<GameObject>();
	public GameObject dummy;
	public bool invertSymmAnm;
	public GameObject visual;
	public GameObject snapPoint;
	public bool inherit;
	public bool animationPlaying;
	public Quaternion[][] frames_rotations;
}
