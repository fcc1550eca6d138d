using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class saverLoader : MonoBehaviour {
	public List<GameObject> creatureParents = new List<GameObject>();
	public List<string> creatureNames = new List<string>();
	public List<Sprite> creatureSprites = new List<Sprite>();
	public List<GameObject> buttons_ = new List<GameObject>();
	public Object[] eyeList;
	public Object[] mouthList;
	public Object[] textureList;
	public GameObject loadCreature(string path, bool a){ return null; }
	public GameObject addButton(Transform parent, int index, Sprite sprite, string name, GameObject creature){ return null; }
}
