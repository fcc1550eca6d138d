/*
 * One cell of the load window grid. A click stores its index as loadControl's selection, greys
 * every cell, then highlights this one green, so only one cell shows as selected.
 */
using UnityEngine;

public class loadButtonScr : MonoBehaviour {

	public int index;
	
	public void clicked(){
		loadControl c = GameObject.FindGameObjectWithTag("netManage").GetComponent<Extra_Control>().loadWindow.GetComponent<loadControl>();
		c.clickIndex_ = index;
		foreach(GameObject g in c.loadButtons){
			g.GetComponent<loadButtonScr>().deselect();
		}
		select();
	}
	
	
	public void select(){
		transform.Find("Image").GetComponent<UnityEngine.UI.Image>().color = new Color(0.5f, 1f, 0.5f);
	}
	
	public void deselect(){
		transform.Find("Image").GetComponent<UnityEngine.UI.Image>().color = new Color(0.47f, 0.47f, 0.47f);
	}
	
	
}
