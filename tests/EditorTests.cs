/*
 * Checks the creature editor's parts and the screenshot camera. Ctr resets the host, loads the
 * _editor level and adds an object tagged editorCtr. Part builds a creatureCube with a visual
 * child and a dummy, and under a parent it also stores a rotation for animation 0, links the child
 * both ways and adds an editorCube last. One test checks that parts follow their parent's
 * rotation, that inverting spreads down the subtree, and how colliders are set up and removed and
 * subtrees destroyed. The other checks the screenshot fill, that the floor is hidden only in the
 * editor level, and that the PNG saved to disk reports its size when read back.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EditorTests {
	// counts the times a camera draws its object
	class Drawn : MonoBehaviour {
		public int times;
		void OnWillRenderObject() { times++; }
	}

	static GameObject Ctr() {
		Host.Reset();
		Application.LoadLevel("_editor");
		GameObject ctr = new GameObject("editorCtr");
		ctr.tag = "editorCtr";
		return ctr;
	}

	// a part attached under `parent`, its rotation for animation 0 frame 1 stored
	static editorCube Part(editorCube parent) {
		GameObject g = new GameObject("part");
		creatureCube c = g.AddComponent<creatureCube>();
		c.visual = new GameObject("visual");
		c.visual.transform.parent = g.transform;
		c.dummy = new GameObject("dummy");
		if (parent != null) {
			c.parent_ = parent.gameObject;
			parent.GetComponent<creatureCube>().children_.Add(g);
			g.transform.parent = parent.transform;
			c.snapPoint = new GameObject("snap");
			c.inherit = true;
			c.frames_rotations = new[] { new[] { Quaternion.identity, Quaternion.Euler(0, 90, 0) } };
		}
		return g.AddComponent<editorCube>();
	}

	[Fact]
	public void PartsFollowInvertAndGoWithTheirSubtree() {
		// Frame 1 is selected, so parts take the 90-degree turn on y stored as frame 1.
		Ctr().AddComponent<animationControl>().frameIndex = 1;
		editorCube root = Part(null), arm = Part(root), hand = Part(arm);
		root.collidrType = Host.MakePrefab(new GameObject("collider"));
		root.collidrType.AddComponent<BoxCollider>();
		root.transform.rotation = Quaternion.Euler(0, 0, 45);
		Host.Frame();
		// The arm's rotation is its parent's 45° about z combined with the frame's 90° about y.
		Assert.True(arm.transform.rotation == Quaternion.Euler(0, 0, 45) * Quaternion.Euler(0, 90, 0));
		root.invertAnm(true);
		Assert.True(hand.GetComponent<creatureCube>().invertSymmAnm);
		root.setupColliders();
		Transform box = root.GetComponent<creatureCube>().visual.transform.GetChild(0);
		Assert.Equal(new Vector3(2f, 2f, 2f), box.localScale);
		arm.removeColliders();
		Host.Frame();
		// A destroyed object compares equal to null only after the following frame.
		Assert.True(box == null);
		GameObject handDummy = hand.GetComponent<creatureCube>().dummy;
		arm.selfDestruct(true);
		Host.Frame();
		Assert.Empty(root.GetComponent<creatureCube>().children_);
		// Destroying the arm's subtree takes the hand and its dummy with it but leaves the root.
		Assert.True(hand == null && handDummy == null && root != null);
	}

	[Fact]
	public void ScreenshotLeavesOutTheFloor() {
		editorControl ed = Ctr().AddComponent<editorControl>();
		ed.floorObject = new GameObject("floor");
		ed.floorObject.AddComponent<Renderer>();
		Drawn floor = ed.floorObject.AddComponent<Drawn>();
		Camera cam = new GameObject("shot").AddComponent<Camera>();
		cam.backgroundColor = Color.red;
		screenshotTaker shot = cam.gameObject.AddComponent<screenshotTaker>();
		Host.Frame();
		Texture2D tex = shot.TakeScreenShot_();
		// The far corner of the 800 × 450 shot holds the camera's red background.
		Assert.Equal(Color.red, tex.GetPixel(799, 449));
		// In the editor level the floor is left out, so its OnWillRenderObject never runs.
		Assert.Equal(0, floor.times);
		Assert.True(ed.floorObject.activeSelf);
		Application.LoadLevel("_breed"); // only the editor hides it
		shot.TakeScreenShot_();
		Assert.Equal(1, floor.times);
		string file = Path.GetTempFileName();
		shot.SaveScreenshotToFile_(file, tex);
		// The 1 × 1 size is replaced by the size read from the saved file's header.
		Texture2D back = new Texture2D(1, 1);
		Assert.True(back.LoadImage(File.ReadAllBytes(file)));
		Assert.Equal(new[] { 800, 450 }, new[] { back.width, back.height });
		File.Delete(file);
	}
}
