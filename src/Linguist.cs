using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Linguist : MonoBehaviour {
	public string translatestring(string text){ return text; }
}
