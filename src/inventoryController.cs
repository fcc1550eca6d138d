/*
 * Holds the inventory as two parallel int arrays, with the item id in working_arr_a and the
 * quantity in working_arr_b, one entry per slot: 70 grid slots followed by 6 equip slots. The
 * arrays are saved to a text file under StreamingAssets in an encoded form whose seed is kept as a
 * Steam user stat. Reading the file back both decodes it into the arrays and validates it.
 * Drag-and-drop edits only the in-memory arrays, and closing the window saves them only if a fresh
 * read of the file holds the same set of id/count pairs. The class also scrolls the grid and moves
 * the drag icon with the mouse.
 */
using UnityEngine;

public class inventoryController : MonoBehaviour {

	
	public string[] item_names;
	public ItemRarity[] item_rarity;
	public enum ItemRarity {Unspecified, Common, Uncommon, Rare, ExtremelyRare}; 
	public Sprite[] item_icons;
	public EquipType[] item_type;
	public enum EquipType {None, Hat, Torso, Legs, Util, BattleBud};

	public GameObject inventory_window;
	public GameObject scrollParent;
	public GameObject genericInventoryButton;
	public Color mouse_exit_color;
	public Color mouse_enter_color;
	public Color spec_m_exit;
	public Color spec_m_enter;
	/// <summary>
	/// The grid is 10 rows of 7, and the equip slots take indices 70 to 75 after it.
	/// </summary>
	int default_buttons_per_row = 7;
	int default_numrows = 10;
	int equipSlots = 6;
	private GameObject[] inventory_buttons;
	/// <summary>
	/// A value of -1 means nothing is being dragged or hovered.
	/// </summary>
	public int item_dragging_index = -1;
	public int item_mouseover_index = -1;
	public GameObject tooltip;
	
	//obfuscation
	private int[] working_arr_a;
	private int[] working_arr_b;
	
	public GameObject[] equipButtons;
	public EquipType[] allowedTypeInSpecialSlot;
	
	private bool flag_inventory_organized = false;
	
	/// <summary>
	/// These are shared cursors into the position and value tables. The encoder and decoder helpers
	/// advance them, so they must be reset before each pass.
	/// </summary>
	private int pos_iterator;
	private int val_iterator;
	
	public GameObject drag;
	
	int totalslots;
	
	
	public void OpenInventory(bool ingame = false){
		inventory_window.SetActive(true);
		flag_inventory_organized = false;
		// The arrays are cleared first because check_valid writes slot by slot and can stop
		// partway through.
		clear_working_array();
		if(System.IO.File.Exists(Application.dataPath +"/StreamingAssets/prefsB.txt")){
			if(check_valid(System.IO.File.ReadAllText(Application.dataPath +"/StreamingAssets/prefsB.txt")))
				refresh_inventory_visuals(true);
			else
				refresh_inventory_visuals(false);
		}else{
			// With no file, the cleared all-zero arrays are written out, which creates an empty
			// save.
			commit_curr_inventory(working_arr_a, working_arr_b);
			refresh_inventory_visuals(false);
		}
		
	}
	
	
	/// <summary>
	/// Each write also stores a new seed stat, through the encoder below.
	/// </summary>
	private void commit_curr_inventory(int[] A, int[] B){
		System.IO.StreamWriter writer = System.IO.File.CreateText(Application.dataPath +"/StreamingAssets/prefsB.txt");
		writer.WriteLine(obfuscate_inventory(A, B));
		writer.Close();
	}
	
	
	private void Start () {
		
		// 10 * 7 + 6 = 76 slots.
		totalslots = default_numrows * default_buttons_per_row + equipSlots;
		inventory_buttons = new GameObject[totalslots];
		working_arr_a = new int[totalslots];
		working_arr_b = new int[totalslots];
		
		for(int j=0; j< default_numrows; j++){
			for(int i=0; i < default_buttons_per_row; i++){
				GameObject temp_button = Instantiate(genericInventoryButton) as GameObject;
				temp_button.transform.parent = scrollParent.transform;
				temp_button.transform.rotation = Quaternion.identity;
				temp_button.transform.localScale = Vector3.one;
				// Buttons sit 48 apart across and 51 apart down, starting from (-135, 110). The
				// slot index is row*7+column, so row 2, column 3 is slot 17.
				temp_button.transform.localPosition = new Vector3(-135 + 48*(i), 110 - 51*j, 0f);
				
				temp_button.GetComponent<inventoryButton>().par = gameObject;
				temp_button.GetComponent<inventoryButton>().index = j*default_buttons_per_row + i;
				temp_button.GetComponent<UnityEngine.UI.Image>().color = mouse_exit_color;
				
				inventory_buttons[j*default_buttons_per_row + i] = temp_button;
			}
		}
		
		// The six equip buttons already exist in the scene and only get their indices, 70 to 75,
		// here.
		for(int z=0; z < equipSlots; z++){
			GameObject temp_button = equipButtons[z];
			inventory_buttons[default_numrows * default_buttons_per_row + z] = temp_button;
			
			temp_button.GetComponent<inventoryButton>().par = gameObject;
			temp_button.GetComponent<inventoryButton>().index = default_numrows * default_buttons_per_row + z;
		}
	}
	
	
	/// <summary>
	/// Puts id 1 with count 2 into the first slot whose count is 0, then saves. It returns early if
	/// the file does not validate, and if no slot is free the file is rewritten unchanged.
	/// </summary>
	private void got_item(){
		clear_working_array();
		if(!check_valid(System.IO.File.ReadAllText(Application.dataPath +"/StreamingAssets/prefsB.txt"))){
			return;
		}
		for(int i=0; i<totalslots; i++){
			if(working_arr_b[i] == 0){
				working_arr_a[i] = 1;
				working_arr_b[i] = 2;
				break;
			}
		}
		commit_curr_inventory(working_arr_a, working_arr_b);
	}
	
	
	public void inventory_closed(){
		if(Application.loadedLevelName == "_breed")
			GameObject.FindGameObjectWithTag("breedCtr").GetComponent<breeder_anmctr>().closeInv();
		inventory_window.SetActive(false);
		if(flag_inventory_organized){
			
			// mem1 keeps the new arrangement to save, and mem2 is a copy to sort for comparison,
			// because bubblesort works in place.
			int[] mem1A = (int[])working_arr_a.Clone();
			int[] mem1B = (int[])working_arr_b.Clone();
			
			int[] mem2A = (int[])working_arr_a.Clone();
			int[] mem2B = (int[])working_arr_b.Clone();
			
			// Reloading the file puts the saved contents into the working arrays, ready to
			// compare.
			clear_working_array();
			if(!check_valid(System.IO.File.ReadAllText(Application.dataPath +"/StreamingAssets/prefsB.txt"))){
				return;
			}
			// Sorting both sides by count, then by id, makes the test ignore slot order. A drag
			// only moves pairs, so the sorted lists must match exactly, or nothing is saved.
			bubblesort(mem2A, mem2B);
			bubblesort(working_arr_a, working_arr_b);
			
			for(int i=0; i<totalslots; i++){
				if(mem2A[i] != working_arr_a[i] || mem2B[i] != working_arr_b[i]){
					Debug.Log("STOP CHEATING!");
					return;
				}
			}
			
			Debug.Log("COMMITED.");
			commit_curr_inventory(mem1A, mem1B);
		}
	}
	
	
	/// <summary>
	/// Sorts both arrays in step, by descending quantity then id, so each id stays paired with its count.
	/// </summary>
	private void bubblesort(int[] Array1, int[] Array2){
		bool swapPerformed = true;
		while(swapPerformed)
		{
			swapPerformed = false;
			for(int i=0; i<Array2.Length-1; i++){
				// A pair is swapped when the later count is larger, or the counts tie and the
				// later id is larger. For example, counts [1,3] become [3,1] and their ids follow
				// them.
				if(Array2[i] < Array2[i + 1] || (Array2[i] == Array2[i + 1] && Array1[i] < Array1[i + 1]))
				{
					int temp1 = Array1[i+1];
					int temp2 = Array2[i+1];
					Array1[i+1] = Array1[i];
					Array2[i+1] = Array2[i];
					Array1[i] = temp1;
					Array2[i] = temp2;
					swapPerformed = true;
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Reverses the encoder. It rebuilds the same random tables from the stored seed plus the Steam
	/// ID, then walks both cursors backwards from the end. Slots therefore come out last first and
	/// are stored at totalslots-j-1.
	/// </summary>
	private bool check_valid(string inventory){
		
		// Each slot takes 17 characters: 4 digit positions, times 2 copies, times id and count,
		// plus one check character. For 76 slots that is 1292.
		int digits = totalslots * 17;
		if(inventory.Length < digits)
			return false;
		
		//First step, load the seed.
		int seed;
		Steamworks.SteamUserStats.GetStat("IVK", out seed);
		// The unsigned addition and the truncation back to int must match the encoder exactly,
		// otherwise every table differs and the check fails.
		Random.seed = (int)( (uint)seed + (ulong)Steamworks.SteamUser.GetSteamID() );
		
		//next, we need to generate a length of numbers:
		float[] values = new float[digits];
		// The value table and the position table are drawn in the same order as in the encoder.
		// Changing the order of the draws on either side breaks every saved file.
		for(int i=0; i<digits; i++){
			values[i] = Random.value;
		}
		
		//now, we need to load up a "points array"
		int[] points = new int[digits];
		System.Collections.Generic.List<int> im = new System.Collections.Generic.List<int>();
		for(int i=0; i<digits; i++){
			im.Add(i);
		}
		// Picking and then removing a random entry from the shrinking index list gives a
		// permutation of 0..digits-1, where points[k] is the place the k-th written character
		// lands.
		for(int i=0; i<digits; i++){
			int max = im.Count;
			int test = (int)(Random.value * max);
			points[i] = im[test];
			im.RemoveAt(test);
		}
		
		//next, iterate though the data
		pos_iterator = digits-1;
		val_iterator = digits-1;
		
		char[] arr = inventory.ToCharArray();
		for(int j=0; j<totalslots; j++){
			
			
			
			//check the length
			char testlen = (char)(48f + (values[(val_iterator--)] * 25));
			// The check character is read first because the encoder wrote it last for each slot.
			if(arr[points[pos_iterator--]] != testlen){
				return false;
			}
			
			string final1 = "";
			string final2 = "";
			for(int current_digit=0; current_digit<4; current_digit++){
				// The encoder wrote id, count, id, count for each digit, so reading in reverse
				// yields count, id, count, id. Both copies must agree.
				int test11 = unobfuscate_digit(arr[(points[pos_iterator--])], values);
				int test12 = unobfuscate_digit(arr[(points[pos_iterator--])], values);
				int test21 = unobfuscate_digit(arr[(points[pos_iterator--])], values);
				int test22 = unobfuscate_digit(arr[(points[pos_iterator--])], values);
				if(test12 != test22 || test11 != test21){
					return false;
				}
				// Digits come out from last to first, so each one is prepended. Subtracting 48
				// turns the character code back into 0-9, so code 51 gives 3.
				final1 = (test12-48) + final1;
				final2 = (test11-48) + final2;
				
			}
			
			// Parsing the four digits "0042" gives 42.
			working_arr_a[totalslots-j-1] = int.Parse(final1);
			working_arr_b[totalslots-j-1] = int.Parse(final2);
		}
		
		//finally, return
		return true;
	}
	
	
	
	/// <summary>
	/// A fresh seed from 1 to 19999 is stored as a Steam stat so that check_valid can rebuild the
	/// same tables.
	/// </summary>
	private string obfuscate_inventory(int[] A, int[] B){
		
		int digits = totalslots * 17;
		
		//generate a seed
		int seed = Random.Range(1, 20000);
		Steamworks.SteamUserStats.SetStat("IVK", seed);
		Steamworks.SteamUserStats.StoreStats();
		Random.seed = (int)( (uint)seed + (ulong)Steamworks.SteamUser.GetSteamID() );
		
		//next, we need to generate a length of numbers:
		float[] values = new float[digits];
		for(int i=0; i<digits; i++){
			values[i] = Random.value;
		}
		
		//now, we need to load up a "points array"
		int[] points = new int[digits];
		System.Collections.Generic.List<int> im = new System.Collections.Generic.List<int>();
		for(int i=0; i<digits; i++){
			im.Add(i);
		}
		for(int i=0; i<digits; i++){
			int max = im.Count;
			int test = (int)(Random.value * max);
			points[i] = im[test];
			im.RemoveAt(test);
		}
		
		//finally, go through the data, one by one and determine what it means.
		pos_iterator = 0;
		val_iterator = 0;
		
		// Every place in arr is filled exactly once, because points is a permutation and each slot
		// writes 17 characters.
		char[] arr = new char[digits];
		for(int i=0; i < totalslots; i++){
			
			
			
			//in 17 steps, we will "mask" the number by adding the required amount
			for(int i2 = 0; i2 < 4; i2++){
				for(int i3=0; i3 < 2; i3++){
					
					// Each digit position writes the id and the count twice, each with its own
					// value from the table.
					arr[points[pos_iterator++]] = obfuscate_digit(A[i], i2, values);
					arr[points[pos_iterator++]] = obfuscate_digit(B[i], i2, values);
				}
			}
			
			//now, it's time to check the length
			char checker = (char)(48f + (values[(val_iterator++)] * 25));
			// The check character is '0' plus a table value scaled to 0-24. It does not depend on
			// the data and only confirms that the tables line up.
			arr[points[(pos_iterator++)]] = checker; //check length
			
			
		}
		
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach (char c in arr)
			sb.Append(c);
		return sb.ToString();
	}
	
	
	/// <summary>
	/// Takes digit x of n padded to four places, so n=7 with x=3 gives '7'. It then shifts the
	/// character code up by the current table value scaled to 0-24 and advances the cursor.
	/// </summary>
	private char obfuscate_digit(int n, int x, float[] values){
		string numer = n.ToString("D4");
		int val = numer[x]; //int value of character
		val += (int)(values[val_iterator++] * 25);
		return (char)(val);
	}
	
	/// <summary>
	/// Undoes the shift with the table value at the cursor, then steps the cursor back. The decoder
	/// must make its calls in the exact reverse order of the encoder.
	/// </summary>
	private int unobfuscate_digit(char c, float[] values){
		int val = c;
		val -= (int)(values[val_iterator--] * 25);
		return val;
	}
	
	
	/// <summary>
	/// Dropping onto an equip slot requires the dragged item's type to match that slot's allowed
	/// type, and dragging out of one onto an item requires that item's type to match it. Otherwise
	/// the two slots swap, which moves the item into an empty one too. Drops
	/// outside any slot just redraw.
	/// </summary>
	public void register_mouseRelease(){
		if(item_dragging_index == -1)
			return;
		if(item_mouseover_index != -1){
			bool doit = true;
			// Slots from 70 up are equip slots. equipIndex maps slot 72 to 2, which selects that
			// slot's allowed type.
			if(item_mouseover_index >= default_numrows*default_buttons_per_row){
				int equipIndex = item_mouseover_index - default_numrows*default_buttons_per_row;
				if(item_type[working_arr_a[item_dragging_index]] != allowedTypeInSpecialSlot[equipIndex]){
					doit = false;
				}
					
			}
			// the swap also puts the target's item into the slot dragged from
			int fromEquip = item_dragging_index - default_numrows*default_buttons_per_row;
			// fromEquip is negative for a grid slot, so this check applies only when dragging out
			// of an equip slot.
			if(fromEquip >= 0 && working_arr_a[item_mouseover_index] != 0 && item_type[working_arr_a[item_mouseover_index]] != allowedTypeInSpecialSlot[fromEquip])
				doit = false;
			if(doit){
				// Marking the arrays as changed makes inventory_closed verify and save them.
				flag_inventory_organized = true;
				int buffer = working_arr_a[item_mouseover_index];
				int buffer2 = working_arr_b[item_mouseover_index];
				
				working_arr_a[item_mouseover_index] = working_arr_a[item_dragging_index];
				working_arr_b[item_mouseover_index] = working_arr_b[item_dragging_index];
				
				working_arr_a[item_dragging_index] = buffer;
				working_arr_b[item_dragging_index] = buffer2;
				
			}
			
		}
		
		// The redraw runs on every release that had a drag, swapped or not, which brings back the
		// icon that mouse_down hid.
		refresh_inventory_visuals(true);
		drag.SetActive(false);
		item_dragging_index = -1;
	}
	
	
	
	/// <summary>
	/// Passing false hides every icon and count, so the inventory shows as empty.
	/// </summary>
	private void refresh_inventory_visuals(bool success){
		for(int i=0; i<totalslots; i++){
			inventory_buttons[i].GetComponent<inventoryButton>().image.gameObject.SetActive(false);
			inventory_buttons[i].GetComponent<inventoryButton>().text_quantity.gameObject.SetActive(false);
			
			if(success){
				if(working_arr_a[i] != 0){
					inventory_buttons[i].GetComponent<inventoryButton>().image.gameObject.SetActive(true);
					inventory_buttons[i].GetComponent<inventoryButton>().image.sprite = item_icons[working_arr_a[i]];
				}
				// A count of 1 shows no label, and a count of 5 shows "x5".
				if(working_arr_b[i] != 0 && working_arr_b[i] != 1){
					inventory_buttons[i].GetComponent<inventoryButton>().text_quantity.gameObject.SetActive(true);
					inventory_buttons[i].GetComponent<inventoryButton>().text_quantity.text = "x"+working_arr_b[i];
				}
			}
		}
	}
	private float scrollVelocity = 0;
	
	void Update () {
		float Scroll = Input.GetAxis("Mouse ScrollWheel");
		if(inventory_window.activeInHierarchy){
			// The wheel builds up velocity only while the window is open. FixedUpdate damps it by
			// 10% each step and sets it to zero once it falls below 0.1.
			scrollVelocity -= Scroll * 100f;
		}
	}
	
	void FixedUpdate(){
		scrollVelocity = scrollVelocity * 0.9f;
		scrollParent.transform.localPosition += scrollVelocity * Vector3.up;
		if(Mathf.Abs(scrollVelocity) < 0.1f){
			scrollVelocity = 0f;
		}
		// The grid's scroll is clamped between local y 0 and 222.
		if(scrollParent.transform.localPosition.y < 0){
			scrollParent.transform.localPosition = Vector3.zero;
		}
		if(scrollParent.transform.localPosition.y > 222f){
			scrollParent.transform.localPosition = new Vector3(0, 222f, 0f);
		}
	}
	
	void LateUpdate () {
		//set the position of the drag to mouse position
		if(drag.activeInHierarchy){
			//move the drag around
			float ratio = 800f/Screen.width;
			// The mouse position is measured from the screen centre and scaled to an 800-unit-wide
			// canvas, so a 1600 px screen gives a ratio of 0.5.
			drag.transform.localPosition = (Input.mousePosition - new Vector3(Screen.width/2f, Screen.height/2f, 0f)) * ratio;
		}
	}
	
	
	
	private void clear_working_array(){
		for(int i=0; i<totalslots; i++){
			working_arr_a[i] = 0;
			working_arr_b[i] = 0;
		}
	}
	
	
	public bool test_empty(int index){
		// An id of 0 marks a slot as empty, whatever its count.
		return (working_arr_a[index] == 0);
	}
	
}
