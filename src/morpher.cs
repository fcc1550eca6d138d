using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class morpher : MonoBehaviour {
	public Texture2D snap_screenshot(GameObject creature){ return null; }
}
