/*
 * Makes a rigidbody float while it overlaps a trigger tagged "junk". Entering faster than 2.3
 * spawns a splash at the body's position. While the body is inside, each frame pushes it up with a
 * constant force and sets drag to 2, and outside it drag goes back to 0.
 */
using UnityEngine;

public class floater : MonoBehaviour {

	private bool inWater;
	public GameObject splash;
	public bool noForce;
	public bool noSound;
	
	
	private void OnTriggerEnter(Collider c){
		if(c.gameObject.tag == "junk"){
			inWater = true;
			// Entries at or below 2.3 units per second make no splash.
			if(GetComponent<Rigidbody>().velocity.magnitude > 2.3f){
				GameObject newSplash = Instantiate(splash) as GameObject;
				if(!noSound)
					newSplash.GetComponent<AudioSource>().Play();
				newSplash.transform.position = transform.position;
			}
		}
	}
	
	
	private void OnTriggerExit(Collider c){
		if(c.gameObject.tag == "junk"){
			inWater = false;
		}
	}
	
	
	private void Update(){
		if(noForce)
			return;
		if(inWater){
			GetComponent<Rigidbody>().AddForce(Vector3.up * 13f);
			GetComponent<Rigidbody>().drag = 2f;
		}else{
			GetComponent<Rigidbody>().drag = 0f;
		}
	}
	
	
	
}
