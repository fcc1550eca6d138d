/*
 * Two flags on a creature button; addButton leaves both false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class bubbleMouseover : MonoBehaviour {
	public bool isCustom;
	public bool die;
}
