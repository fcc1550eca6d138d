using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class coinInstance_unstable : MonoBehaviour {
	public int coinIndex;
}
