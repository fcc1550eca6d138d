using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class creature_animator : MonoBehaviour {
	public GameObject creature;
	public bool active_;
}
