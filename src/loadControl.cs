/*
 * Builds and pages a 4-wide grid of 36 load buttons. It lists either creature files found on disk,
 * with their .png previews, or the textures held by saverLoader. startIndex is the entry shown in
 * the first cell, and clickIndex_ is the selected cell relative to it. Scrolling a row moves the
 * two by 4 in opposite directions, which keeps the same entry selected. Both populate methods
 * create a fresh set of buttons before filling them.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Steamworks;

public class loadControl : MonoBehaviour {

	public bool developer_mode;
	
	public GameObject loadButton_type;
	public List<GameObject> loadButtons;
	/// <summary>
	/// Cells are 108 apart across and 19 apart down.
	/// </summary>
	private int w_offset = 108;
	private float h_offset = 19f;
	public int startIndex;
	
	/// <summary>
	/// 0 means a creature list and 1 a texture list. The value is passed back to updateList on
	/// scroll so that the right image element is used.
	/// </summary>
	private int windowType;
	
	private List<string> creatureNames;
	private List<Sprite> creatureSprites;
	public List<string> creaturePathsObj;
	
	public int clickIndex_ = -1;
	
	
	public void populate_list(){
		
		
		createButtons();
		creatureNames = new List<string>();
		creatureSprites = new List<Sprite>();
		creaturePathsObj = new List<string>();
		
		// Custom creatures are loaded first, so they take the lowest indices. The editor scene
		// appends the stock creatures after them.
		loadList(Application.dataPath +"/StreamingAssets/_CustomCreatures", ".tbxx");
		
		if(Application.loadedLevelName == "_editor")
			loadList(Application.dataPath +"/StreamingAssets/_Creatures", ".tbc");
		
		windowType = 0;
		updateList(0, 0);
	}
	
	public void populate_list_tex(int type){
		createButtons();
		creatureNames = new List<string>();
		creatureSprites = new List<Sprite>();
		
		Object[] arr;
		// Any type other than 1 or 2, including 0, lists the general texture set.
		switch(type){
			// 0 bg
			//1 eye
			//2 mouth
				case(1):
					arr = GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().eyeList;
				break;
				
				case(2):
					arr = GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().mouthList;
				break;
				
				
				default:
					arr = GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().textureList;
				break;
		}
		foreach(Object tex in arr){
			
			Texture2D temp_tex2d = (Texture2D)tex;
			// The pivot is at bottom centre with 1 pixel per unit, the same as the creature
			// previews.
			Sprite temp_sprite = Sprite.Create(temp_tex2d, new Rect(0f,0f,temp_tex2d.width, temp_tex2d.height) , new Vector2(0.5f, 0f), 1f);
			creatureSprites.Add(temp_sprite);
			creatureNames.Add(tex.name);
		}
		
		windowType = 1;
		updateList(0, 1);
	}
	
	public void createButtons(){
		loadButtons = new List<GameObject>();
		// There are 36 cells. a%4 gives the column and a/4 the row, so a=9 is column 1, row 2.
		for(int a=0; a<9*4; a++){
			GameObject temp = (GameObject)Instantiate(loadButton_type);
			temp.transform.parent = GameObject.FindGameObjectWithTag("netManage").GetComponent<Extra_Control>().loadWindow_canvas;
			temp.transform.localRotation = Quaternion.identity;
			temp.transform.localPosition = new Vector3(-223f, 73.5f, 0) + w_offset * (a % 4)*Vector3.right +
				h_offset * (a/4)*Vector3.down;
			temp.transform.localScale = new Vector3(0.22f, 0.19f, 1f);
			
			temp.GetComponent<loadButtonScr>().index = a;
			loadButtons.Add(temp);
		}
	}
	
	public void destroy_buttons(){
		for(int a=0; a<loadButtons.Count; a++){
			Destroy(loadButtons[a]);
		}
		loadButtons.Clear();
	}
	
	
	
	public bool isValidSelection(){
		// A cell counts as selected only if it is in range and shows a name. Cells past the end of
		// the list have empty text.
		return clickIndex_ >= 0 && clickIndex_ < 36 && loadButtons[clickIndex_].transform.Find("Text").gameObject.GetComponent<UnityEngine.UI.Text>().text != string.Empty;
	}
	
	
	/// <summary>
	/// OK: the host shares the picked creature file with the lobby (25, a ticket each); a player
	/// joining later gets it with the others (packet 0).
	/// </summary>
	public void ok_clicked(){
		GameObject net = GameObject.FindGameObjectWithTag("netManage");
		if(!net.GetComponent<lobbyGod>().host || !isValidSelection())
			return;
		// The entry is startIndex plus the cell, so start 8 with cell 3 is entry 11.
		string filename = Path.GetFileNameWithoutExtension(creaturePathsObj[startIndex+clickIndex_]);
		Camera.main.GetComponent<mainMenu_ctr>().customNames.Add(filename);
		foreach(CSteamID member in net.GetComponent<lobbyGod>().fully_connected_){
			net.GetComponent<GameplayGod>().send_customCreature(filename, member);
		}
	}
	
	/// <summary>
	/// Names come from files with the given extension, each sprite from the .png of the same name
	/// (blank when there is none); entry i pairs name i with sprite i.
	/// </summary>
	private void loadList(string path, string type){
		DirectoryInfo dir = new DirectoryInfo(path);
		FileInfo[] info = dir.GetFiles("*.*");
		
		for(int i=0; i < info.Length; i++){
			if(info[i].Extension == type){
				creatureNames.Add(Path.GetFileNameWithoutExtension(info[i].FullName));
				creaturePathsObj.Add(info[i].FullName);
				
				string png = Path.ChangeExtension(info[i].FullName, ".png");
				// An 800x450 RGB texture is created either way, so every entry gets a sprite and
				// names and sprites stay index-aligned.
				Texture2D temp_tex2d = new Texture2D(800, 450, TextureFormat.RGB24, false);
				temp_tex2d.filterMode = FilterMode.Trilinear;
				if(File.Exists(png)) // without a picture the entry shows blank
					temp_tex2d.LoadImage(File.ReadAllBytes(png));
				
				creatureSprites.Add(Sprite.Create(temp_tex2d, new Rect(0f,0f,800f, 450f), new Vector2(0.5f, 0f), 1f));
				
				
			}
		}
	}
	
	private void updateList(int tried, int key){
		// tried 1 means a step forward and 2 a step back, and an overrun is undone by one row. A
		// forward step is undone once start+32 exceeds the count, so 40 entries allow a start of
		// up to 8.
		if(startIndex+8*4 > creatureNames.Count && tried == 1){
			startIndex-=4;
			clickIndex_+=4;
		}
		if(startIndex < 0 && tried == 2){
			startIndex+=4;
			clickIndex_-=4;
		}
		foreach(GameObject g in loadButtons){
			g.GetComponent<loadButtonScr>().deselect();
		}
		// The selection may have scrolled off the grid, in which case no cell is highlighted.
		if(clickIndex_ >= 0 && clickIndex_ < 36)
			loadButtons[clickIndex_].GetComponent<loadButtonScr>().select();
		
		for(int a=0; a<(9*4); a++){
			if(startIndex+a < creatureNames.Count){
				
				loadButtons[a].transform.Find("Text").gameObject.GetComponent<UnityEngine.UI.Text>().text = (creatureNames[startIndex+a]);
				
				// key 0 shows the picture in ImageR. Texture lists hide ImageR and put the sprite
				// in whitey instead.
				if(key == 0){
					loadButtons[a].transform.Find("ImageR").gameObject.GetComponent<UnityEngine.UI.Image>().enabled = true;
					loadButtons[a].transform.Find("ImageR").gameObject.GetComponent<UnityEngine.UI.Image>().sprite = creatureSprites[startIndex+a];
				}else{
					loadButtons[a].transform.Find("ImageR").gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
					loadButtons[a].transform.Find("whitey").gameObject.GetComponent<UnityEngine.UI.Image>().sprite = creatureSprites[startIndex+a];
				}
				loadButtons[a].transform.Find("whitey").gameObject.SetActive(true);
			}else{
				loadButtons[a].transform.Find("Text").gameObject.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
				loadButtons[a].transform.Find("ImageR").gameObject.GetComponent<UnityEngine.UI.Image>().enabled = false;
				loadButtons[a].transform.Find("whitey").gameObject.SetActive(false);
			}
		}
	}
	
	
	
	
	void Update(){
		float Scroll = Input.GetAxis("Mouse ScrollWheel");
		if(Scroll != 0){
			// Scrolling down (a negative wheel value) advances one row.
			startIndex+=((Scroll < 0) ? 4 : -4);
			clickIndex_-=((Scroll < 0) ? 4 : -4);
			updateList((Scroll < 0) ? 1 : 2, windowType);
		}
	}
	
	/// <summary>
	/// up set to true moves back a row and false moves forward a row, the same as the wheel.
	/// </summary>
	public void shiftList(bool up){
		startIndex+=((!up) ? 4 : -4);
		clickIndex_-=((!up) ? 4 : -4);
		updateList(((up) ? 2 : 1), windowType);
	}
	
}
