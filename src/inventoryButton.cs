/*
 * Pointer handlers for one inventory slot button, which knows its slot index and the
 * inventoryController parent that owns the item data. Hovering sets the controller's mouseover
 * index, and on a filled slot it also shows the tooltip. Pressing a filled slot starts a drag by
 * recording its index and moving its icon onto the shared drag image. Releasing hands control back
 * to the controller, which performs the swap.
 */
using UnityEngine;

public class inventoryButton : MonoBehaviour {

	public int index;
	public GameObject par;
	public UnityEngine.UI.Text text_quantity;
	public UnityEngine.UI.Image image;
	public bool isSpec = false;
	
	
	public void mouse_enter(){
		if(!par.GetComponent<inventoryController>().test_empty(index)){
			par.GetComponent<inventoryController>().tooltip.SetActive(true);
			Vector3 temp = par.GetComponent<inventoryController>().tooltip.transform.position;
			// The tooltip's x is fixed at 17.9, its y sits 0.26 below this button, and it keeps
			// its own z.
			par.GetComponent<inventoryController>().tooltip.transform.position = new Vector3(17.9f, transform.position.y - 0.26f, temp.z);
		}
		par.GetComponent<inventoryController>().item_mouseover_index = index;
		// Equip slots (isSpec) use their own pair of hover colours.
		if(!isSpec){
			GetComponent<UnityEngine.UI.Image>().color = par.GetComponent<inventoryController>().mouse_enter_color;
		}else{
			GetComponent<UnityEngine.UI.Image>().color = par.GetComponent<inventoryController>().spec_m_enter;
		}
		
	}
	
	
	public void mouse_exit(){
		// The hover is cleared only while it still points at this slot, so a late exit from an old
		// slot cannot wipe a newer slot's hover.
		if(par.GetComponent<inventoryController>().item_mouseover_index == index){
			par.GetComponent<inventoryController>().item_mouseover_index = -1;
			par.GetComponent<inventoryController>().tooltip.SetActive(false);
		}
		if(!isSpec){
			GetComponent<UnityEngine.UI.Image>().color = par.GetComponent<inventoryController>().mouse_exit_color;
		}else{
			GetComponent<UnityEngine.UI.Image>().color = par.GetComponent<inventoryController>().spec_m_exit;
		}
	}
	
	
	public void mouse_release(){
		par.GetComponent<inventoryController>().register_mouseRelease();
	}
	
	
	public void mouse_down(){
		if(par.GetComponent<inventoryController>().test_empty(index))
			return;
		par.GetComponent<inventoryController>().tooltip.SetActive(false);
		par.GetComponent<inventoryController>().item_dragging_index = index;
		par.GetComponent<inventoryController>().drag.SetActive(true);
		par.GetComponent<inventoryController>().drag.GetComponent<UnityEngine.UI.Image>().sprite = image.sprite;
		// The slot's own icon and count stay hidden while dragging. refresh_inventory_visuals on
		// release turns them back on from the data.
		image.gameObject.SetActive(false);
		text_quantity.gameObject.SetActive(false);
		
	}
	
	
	
	
}
