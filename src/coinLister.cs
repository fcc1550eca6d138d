using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class coinLister : MonoBehaviour {
	public void flashCheckpoint(){}
}
