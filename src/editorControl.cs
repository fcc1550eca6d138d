/*
 * Holds only a reference to a floor object, with no behaviour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class editorControl : MonoBehaviour {
	public GameObject floorObject;
}
