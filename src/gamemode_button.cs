/*
 * Handles a game-mode button. Only the lobby host can use it, index 10 is always ignored, and
 * index 7 is ignored on menu type 0. Otherwise it calls the menu's mouse_click, reports the index,
 * menu type and the button's own label, and hides the map buttons.
 */
using UnityEngine;

public class gamemode_button : MonoBehaviour {
	
	public int index;
	public int menutype;	// 0 new, 1 joincreate
	
	public void clickme(){
		if(!GameObject.FindGameObjectWithTag("netManage").GetComponent<lobbyGod>().host || index == 10)
			return;
		if(menutype == 0 && index == 7)
			return;
		
		Camera.main.GetComponent<mainMenu_ctr>().mouse_click();
		Camera.main.GetComponent<mainMenu_ctr>().click_gamemode_button(index, menutype, transform.Find("Text").gameObject.GetComponent<UnityEngine.UI.Text>().text);
		Camera.main.GetComponent<mainMenu_ctr>().canvas_mapbuttons.SetActive(false);
	}
}
