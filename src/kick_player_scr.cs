/*
 * Kick button for one lobby slot. A real player gets a one-byte message of type 16, and a bot is
 * removed through botSelectionControl.
 */
using UnityEngine;

public class kick_player_scr : MonoBehaviour {

	public int myindex = -1;
	public bool isReal = true;
	
	
	public void do_kick(){
		if(isReal){
			// -1 means no player is assigned to this slot.
			if(myindex != -1){
				byte[] dat = new byte[1];
				dat[0] = 0;
				GameObject.FindGameObjectWithTag("netManage").GetComponent<GameplayGod>().net_toOne(16, dat, true, 
					GameObject.FindGameObjectWithTag("netManage").GetComponent<GameplayGod>().lobby_members_[myindex]);
			}
		}else{
			Camera.main.GetComponent<botSelectionControl>().host_remove_bot(myindex);
		}
	}
	
}
