/*
 * Editor-side behaviour for one cube in a creature's hierarchy, working with its creatureCube
 * component, which holds the parent, children, dummy, visual and per-frame rotations. Deleting a
 * cube and setting the inverted-animation flag both walk down the children recursively. Collider
 * handling creates a pickable collider under this cube's visual, and a child can tear down its
 * parent's one. Each frame, a snapped and inheriting cube that is not playing copies the rotation
 * stored for the editor controller's current animation and frame.
 */
using UnityEngine;

public class editorCube : MonoBehaviour {

	/*	**SYMMETRY**	*/
	
	
	public GameObject selectedLines;
	public bool symmetryAllowed = true;
	public GameObject collidrType;
	private GameObject collidr;
	private GameObject ctr;

	public void Start(){
		// Update reads the current animation and frame indices from this tagged controller.
		ctr = GameObject.FindGameObjectWithTag("editorCtr");
	}
	
	
	/*	**DESTRUCTORS**	*/
	
	
	public void selfDestruct(bool first){
		// Only the root of a deletion unlinks itself from its parent's child list, because its
		// descendants go down with the whole subtree. Unity's Destroy is deferred to the end of
		// the frame, so children_ can still be read while recursing.
		if(first)
			GetComponent<creatureCube>().parent_.GetComponent<creatureCube>().children_.Remove(gameObject);
		for(int i=0; i<GetComponent<creatureCube>().children_.Count; i++){
			GetComponent<creatureCube>().children_[i].GetComponent<editorCube>().selfDestruct(false);
		}
		if(GetComponent<creatureCube>().dummy != null)
			Destroy(GetComponent<creatureCube>().dummy);
		Destroy(gameObject);
	}
	
	
	/*	**SETUPS**	*/


	public void invertAnm(bool state){
		GetComponent<creatureCube>().invertSymmAnm = state;
		for(int i=0; i<GetComponent<creatureCube>().children_.Count; i++){
			GetComponent<creatureCube>().children_[i].GetComponent<editorCube>().invertAnm(state);
		}
	}
	
	
	/// <summary>
	/// The collider is parented to the visual and scaled 2x locally, so it spans twice the visual's
	/// size. destroyColliders expects this method to have run first.
	/// </summary>
	public void setupColliders(){
		collidr = Instantiate(collidrType) as GameObject;
		collidr.transform.parent = GetComponent<creatureCube>().visual.transform;
		collidr.transform.localPosition = Vector3.zero;
		collidr.transform.localRotation = Quaternion.identity;
		collidr.transform.localScale = new Vector3(2f, 2f, 2f);
	}
	
	
	/// <summary>
	/// This removes the parent's collider, not this cube's own. A root cube with no parent does
	/// nothing.
	/// </summary>
	public void removeColliders(){
		if(GetComponent<creatureCube>().parent_ != null){
			GetComponent<creatureCube>().parent_.GetComponent<editorCube>().destroyColliders();	
		}
	}
	
	
	public void destroyColliders(){
		collidr.GetComponent<BoxCollider>().enabled = false;
		Destroy(collidr);
	}
	
	
	private void Update(){
		if(GetComponent<creatureCube>().snapPoint != null){
			symmetryAllowed = true;
			if(GetComponent<creatureCube>().inherit && !GetComponent<creatureCube>().animationPlaying){
				// The parent's rotation times the stored rotation for [animationIndex][frameIndex]
				// makes the cube follow its parent while keeping its keyed offset.
				transform.rotation = GetComponent<creatureCube>().parent_.transform.rotation * 
				GetComponent<creatureCube>().frames_rotations[ctr.GetComponent<animationControl>().animationIndex][ctr.GetComponent<animationControl>().frameIndex];
			}
		}
	}
	
	
}
