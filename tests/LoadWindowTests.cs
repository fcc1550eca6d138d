/*
 * Tests the creature and texture load window. Build attaches a loadControl to the net object's
 * Extra_Control, using a button prefab whose children are named Text, ImageR, whitey and Image,
 * which Part looks up by name. Creature writes an empty creature file plus a PNG whose width alone
 * tells the pictures apart. One test runs networked machines to see picked creatures reach the
 * lobby and a late joiner, then be withdrawn. The others check listing, pictures, selection and
 * texture scrolling in a single scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadWindowTests {
	static loadControl load;

	// the load window on netManage's Extra_Control, with its button prefab
	static void Build(string level) {
		Scene.Build(level, Scene.host);
		GameObject b = new GameObject("loadButton");
		b.AddComponent<loadButtonScr>();
		foreach (string n in new[] { "Text", "ImageR", "whitey", "Image" }) {
			GameObject c = new GameObject(n);
			c.transform.parent = b.transform;
			if (n == "Text") c.AddComponent<Text>(); else c.AddComponent<Image>();
		}
		Extra_Control extra = Scene.net.GetComponent<Extra_Control>();
		extra.loadWindow = new GameObject("loadWindow");
		extra.loadWindow_canvas = new GameObject("canvas").transform;
		load = extra.loadWindow.AddComponent<loadControl>();
		// populate_list clones this prefab into load.loadButtons, so the child names above must
		// match those used by Part.
		load.loadButton_type = Host.MakePrefab(b);
		Host.Frame();
	}

	// a creature file and its picture, as wide as `width`
	static void Creature(string folder, string name, string ext, int width) {
		string path = Path.Combine(Application.dataPath, "StreamingAssets", folder, name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path + ext, "");
		File.WriteAllBytes(path + ".png", new Texture2D(width, 9).EncodeToPNG());
	}

	static T Part<T>(int button, string child) where T : Component => load.loadButtons[button].transform.Find(child).GetComponent<T>();
	static void Click(int button) => load.loadButtons[button].GetComponent<loadButtonScr>().clicked();

	// Alice hosts with three creature files, Bob is in the lobby, Carl joins later
	[Fact]
	public void TheHostSharesPickedCreaturesWithTheLobbyAndLaterJoinersAndWithdrawsOne() {
		Host.Reset();
		Steamworks.SteamHost.Reset();
		Host.Machine a = Program.Machine(Program.alice, true), b = Program.Machine(Program.bob, false);
		Steamworks.SteamHost.CreateLobby(Scene.lobbyId, Program.alice, Program.bob);
		// Both machines run long enough to connect before the host opens its load window.
		Program.Play(1.5f, a, b);
		Program.Use(a);
		foreach (string n in new[] { "ant", "bee", "cat" }) Creature("_CustomCreatures", n, ".tbxx", 10);
		load = Program.Net().GetComponent<Extra_Control>().loadWindow.GetComponent<loadControl>();
		load.populate_list();
		// The names are read from the list before clicking, so the test doesn't depend on the
		// list's sort order.
		string[] picked = { Part<Text>(0, "Text").text, Part<Text>(2, "Text").text };
		// ok_clicked follows every click, so each pick is confirmed on its own.
		foreach (int i in new[] { 0, 2, 5 }) { Click(i); load.ok_clicked(); } // 5 is empty
		Program.Play(0.5f, a, b);
		Host.Machine c = Program.Machine(Program.carl, false);
		Steamworks.SteamHost.JoinLobby(Scene.lobbyId, Program.carl);
		// The late joiner gets two seconds with all three machines running.
		Program.Play(2f, a, b, c);
		Program.Use(a);
		// An empty ticket list means no file transfer is still waiting for an acknowledgement, the
		// late joiner's included.
		Assert.Empty(Program.Net().GetComponent<Extra_Control>().ticket_thefile_);
		Assert.Equal(picked, Camera.main.GetComponent<mainMenu_ctr>().customNames);
		Camera.main.GetComponent<mainMenu_ctr>().host_remove_creature(picked[0]);
		Program.Play(0.5f, a, b, c);
		foreach (Host.Machine m in new[] { b, c }) {
			Program.Use(m);
			// Shared creatures start at creatureNames index 4. After the first is withdrawn, each
			// client keeps only the second.
			Assert.Equal(picked[1], GameObject.FindGameObjectWithTag("jesus").GetComponent<saverLoader>().creatureNames[4..].Single());
			Assert.Equal(picked[1], Camera.main.GetComponent<mainMenu_ctr>().creatures_text.text);
		}
	}

	[Fact]
	public void CreaturesShowTheirOwnPictures() {
		Build("_editor");
		string[] names = { "Moth", "apple", "bob", "Zebra", "Base" };
		for (int i = 0; i < 4; i++) Creature("_CustomCreatures", names[i], ".tbxx", 10 + i);
		Creature("_Creatures", "Base", ".tbc", 14);
		Creature("_Creatures", "Other", ".tbxx", 60); // only .tbc is listed from there
		load.populate_list();
		for (int a = 0; a < 5; a++)
			Assert.Equal(10 + System.Array.IndexOf(names, Part<Text>(a, "Text").text), Part<Image>(a, "ImageR").sprite.texture.width);
		// Only five files qualify, so the sixth button is blank.
		Assert.Equal(string.Empty, Part<Text>(5, "Text").text);
		Assert.False(load.isValidSelection()); // nothing picked yet
		Click(2);
		Click(4);
		Assert.Equal(new Color(0.47f, 0.47f, 0.47f), Part<Image>(2, "Image").color);
		Assert.Equal(new Color(0.5f, 1f, 0.5f), Part<Image>(4, "Image").color);
		// With two buttons clicked the selection is valid. Clicking button 7, past the listed
		// files, makes it invalid again.
		Assert.True(load.isValidSelection());
		Click(7);
		Assert.False(load.isValidSelection());
		// creaturePathsObj holds each button's file path. Once its PNG is gone, the button falls
		// back to an 800-wide blank picture.
		File.Delete(Path.ChangeExtension(load.creaturePathsObj[4], ".png")); // Base shows blank
		load.populate_list();
		Assert.Equal(800, Part<Image>(4, "ImageR").sprite.texture.width);
	}

	[Fact]
	public void TexturesScrollByRowsWithinTheList() {
		Build("CONNECT");
		saverLoader jesus = new GameObject("jesus").AddComponent<saverLoader>();
		jesus.tag = "jesus";
		jesus.textureList = new Object[40];
		// Forty textures named bg0 to bg39 fill the saverLoader list that populate_list_tex reads.
		for (int i = 0; i < 40; i++) jesus.textureList[i] = new Texture2D(4, 4) { name = "bg" + i };
		load.populate_list_tex(0);
		Assert.Same(jesus.textureList[0], Part<Image>(0, "whitey").sprite.texture);
		Host.SetAxis("Mouse ScrollWheel", -1f);
		Host.Run(0.2f);
		// One scroll step moves by a row, so button 0 goes from bg0 to bg8 and then back again.
		Assert.Equal("bg8", Part<Text>(0, "Text").text);
		Host.SetAxis("Mouse ScrollWheel", 1f);
		Host.Run(0.2f);
		Assert.Equal("bg0", Part<Text>(0, "Text").text);
	}
}
