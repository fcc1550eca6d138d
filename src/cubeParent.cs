using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cubeParent : MonoBehaviour {
	public GameObject parentPlayer;
	public float height;
	public IEnumerator createRagdoll(){ yield return null; }
	public void stiffenShoulder(){}
}
