/*
 * Plays a sprite sequence on a UI Image in FixedUpdate, advancing a fractional frame index by
 * speed each step. When it finishes, it loads the named scene, or hides its own object when the
 * name is the string "null".
 */
using UnityEngine;

public class frame_holder : MonoBehaviour {
	
	public float speed;
	public Sprite[] frames;
	private string roomTo;
	private bool doAnimate;
	private float frameIndex = 0;
	public bool autoplay;
	
	
	private void Start(){
		if(autoplay)
			Play("null");
	}
	
	public void Play(string in_roomto){
		frameIndex = 0f;
		GetComponent<UnityEngine.UI.Image>().sprite = frames[0];
		doAnimate = true;
		roomTo = in_roomto;
	}
	
	
	private void FixedUpdate(){
		if(doAnimate){
			GetComponent<UnityEngine.UI.Image>().sprite = frames[(int)frameIndex];
			frameIndex += speed;
			// With speed 0.5 and 4 frames, each frame shows for two steps, and playback ends once
			// the index reaches 4.
			if((int)frameIndex >= frames.Length){
				doAnimate = false;
				if(roomTo != "null")
					Application.LoadLevel(roomTo);
				else
					gameObject.SetActive(false);
			}
		}
	}
}
