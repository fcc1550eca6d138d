using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

// creature files (.tbxx / .tbc) are plain text, one cube a line:
// parent x y z sx sy sz r g b
// parent is the line index of the cube it hangs from (-1: the root), x y z its local position, sx sy sz its scale, r g b its colour.
public class saverLoader : MonoBehaviour {
	public List<GameObject> creatureParents = new List<GameObject>();
	public List<string> creatureNames = new List<string>();
	public List<Sprite> creatureSprites = new List<Sprite>();
	public List<GameObject> buttons_ = new List<GameObject>();
	public Object[] eyeList;
	public Object[] mouthList;
	public Object[] textureList;

	private float buttonHeight = 60f;

	public GameObject loadCreature(string path, bool inEditor){
		return makeCreature(File.ReadAllLines(path));
	}

	//builds the creature from its lines: a root (cubeParent) with the cubes under it.
	public GameObject makeCreature(IList<string> lines){
		GameObject root = new GameObject("creature");
		cubeParent body = root.AddComponent<cubeParent>();
		body.shoulder = new GameObject("shoulder");
		body.shoulder.transform.SetParent(root.transform, false);
		List<GameObject> cubes = new List<GameObject>();
		foreach (string line in lines){
			if (line.Trim() == ""){ continue; }
			float[] v = System.Array.ConvertAll(line.Trim().Split(' '), s => float.Parse(s, CultureInfo.InvariantCulture));
			GameObject cube = new GameObject("cube");
			GameObject holder = v[0] < 0 ? root : cubes[(int)v[0]];
			cube.transform.SetParent(holder.transform, false);
			cube.transform.localPosition = new Vector3(v[1], v[2], v[3]);
			cube.transform.localScale = new Vector3(v[4], v[5], v[6]);
			cube.AddComponent<Renderer>().material.color = new Color(v[7], v[8], v[9]);
			cubes.Add(cube);
			if (holder == root){ //what checkpoints and coins touch: two levels below the root, the cube's size
				GameObject touch = new GameObject("touch");
				touch.tag = "Player";
				touch.transform.SetParent(cube.transform, false);
				touch.AddComponent<BoxCollider>().isTrigger = true;
			}

			//the root sits this high above the bottom of its lowest cube.
			float below = -(cube.transform.position.y - cube.transform.lossyScale.y*0.5f);
			if (below > body.height){ body.height = below; }
		}
		return root;
	}

	//the creature's lines, as makeCreature reads them.
	public string describeCreature(GameObject creature){
		List<Transform> cubes = new List<Transform>();
		listCubes(creature.transform, cubes);
		string text = "";
		foreach (Transform c in cubes){
			Color col = c.GetComponent<Renderer>().material.color;
			text += string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5} {6} {7} {8} {9}\n", cubes.IndexOf(c.parent),
				c.localPosition.x, c.localPosition.y, c.localPosition.z, c.localScale.x, c.localScale.y, c.localScale.z, col.r, col.g, col.b);
		}
		return text;
	}

	private void listCubes(Transform t, List<Transform> cubes){
		foreach (Transform c in t){
			if (c.GetComponent<Renderer>() == null){ continue; } //the shoulder and what it holds
			cubes.Add(c);
			listCubes(c, cubes);
		}
	}

	//a creature button under parent: its picture and name, one row down per index.
	public GameObject addButton(Transform parent, int index, Sprite sprite, string name, GameObject creature){
		GameObject button = new GameObject(name);
		button.transform.SetParent(parent, false);
		button.transform.localPosition = index*buttonHeight*Vector3.down;
		button.AddComponent<UnityEngine.UI.Image>().sprite = sprite;
		button.AddComponent<bubbleMouseover>();

		GameObject label = new GameObject("Text");
		label.transform.SetParent(button.transform, false);
		label.AddComponent<UnityEngine.UI.Text>().text = name;

		buttons_.Add(button);
		return button;
	}
}
