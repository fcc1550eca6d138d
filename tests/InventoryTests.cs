/*
 * Drives the breeding-room inventory through its own mouse handlers and checks what ends up in
 * prefsB.txt. Build assembles a bare window, a slot prefab and six equip slots. It can seed the
 * file through the controller's private encoder, then opens the inventory. B maps an index below
 * 70 to a scroll slot and 70 or above to an equip slot, so Drag can move items between any two.
 * The static inv and breed fields are replaced by every Build, so each test calls Build before
 * touching them.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using T = inventoryController.EquipType;

public class InventoryTests {
	static inventoryController inv;
	static GameObject breed;
	/// <summary>
	/// Read fresh each time from Application.dataPath. The controller creates this file itself: the
	/// first test finds it after a Build that saved nothing.
	/// </summary>
	static string file => Application.dataPath + "/StreamingAssets/prefsB.txt";

	static GameObject Child(GameObject p, string name) {
		GameObject c = new GameObject(name);
		if (p != null) c.transform.parent = p.transform;
		return c;
	}

	// a slot: inventoryButton and Image, with its icon and count children
	static GameObject Slot() {
		GameObject b = Child(null, "slot");
		b.AddComponent<Image>();
		inventoryButton s = b.AddComponent<inventoryButton>();
		s.image = Child(b, "image").AddComponent<Image>();
		s.text_quantity = Child(b, "text_quantity").AddComponent<Text>();
		return b;
	}

	// the breeding room, its inventory open on `items`: 1 gem, 2 hat, 3 torso; equip slots 70 hat, 71 torso
	static void Build(params int[] items) {
		Scene.Build("_breed", Scene.host);
		breed = Child(null, "breedCtr");
		breed.tag = "breedCtr";
		breed.AddComponent<Animation>();
		breed.AddComponent<breeder_anmctr>();
		inv = Child(null, "inventory").AddComponent<inventoryController>();
		inv.inventory_window = Child(null, "window");
		inv.scrollParent = Child(inv.inventory_window, "scroll");
		// The slot becomes a prefab that the controller clones into scrollParent; B later finds
		// those clones by child index.
		inv.genericInventoryButton = Host.MakePrefab(Slot());
		inv.tooltip = Child(null, "tooltip");
		inv.tooltip.SetActive(false);
		inv.drag = Child(null, "drag");
		inv.drag.AddComponent<Image>();
		// Both arrays are indexed by item id, so id 0 has no icon and no type.
		inv.item_icons = new Sprite[] { null, new Sprite(), new Sprite(), new Sprite() };
		inv.item_type = new T[] { T.None, T.None, T.Hat, T.Torso };
		// Equip slot k accepts allowedTypeInSpecialSlot[k], so slots 0 and 1 (B indices 70 and 71)
		// take hat and torso.
		inv.allowedTypeInSpecialSlot = new T[] { T.Hat, T.Torso, T.Legs, T.Util, T.BattleBud, T.None };
		inv.equipButtons = new GameObject[6];
		for (int i = 0; i < 6; i++) inv.equipButtons[i] = Slot();
		// One frame lets the new components start up before any file is written or the window is
		// opened.
		Host.Frame();
		if (items.Length > 0) Save(items);
		inv.OpenInventory();
	}

	// writes the file with the game's own encoder: id, quantity pairs from slot 0 on
	static void Save(params int[] items) {
		// Pairs are unpacked into parallel id and quantity arrays. Save(1, 3, 2, 3) gives a[0]=1,
		// b[0]=3, a[1]=2, b[1]=3, with the other 74 entries left at zero.
		int[] a = new int[76], b = new int[76];
		for (int i = 0; i < items.Length; i += 2) { a[i / 2] = items[i]; b[i / 2] = items[i + 1]; }
		// Reflection reaches the private encoder, so the file has exactly the layout the game
		// writes itself.
		typeof(inventoryController).GetMethod("commit_curr_inventory", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(inv, new object[] { a, b });
	}

	static inventoryButton B(int i) => (i < 70 ? inv.scrollParent.transform.GetChild(i).gameObject : inv.equipButtons[i - 70]).GetComponent<inventoryButton>();
	/// <summary>
	/// A hidden icon image counts as no item, so tests compare icons by reference or against null.
	/// </summary>
	static Sprite Icon(int i) => B(i).image.gameObject.activeSelf ? B(i).image.sprite : null;

	/// <summary>
	/// Press on the source, hover over the target, release on the source, in the order a real drag
	/// fires them.
	/// </summary>
	static void Drag(int from, int to) {
		B(from).mouse_down();
		B(to).mouse_enter();
		B(from).mouse_release();
	}

	[Fact]
	public void ReorderIsSavedAndBreedPanelCloses() {
		Build();
		Assert.True(File.Exists(file));
		Assert.Null(Icon(0));
		Save(1, 3, 2, 3); // a gem and a hat, three of each
		inv.OpenInventory();
		// The hat stack sits in slot 1, and its label shows the quantity with an x prefix.
		Assert.Equal("x3", B(1).text_quantity.text);
		B(0).mouse_enter();
		Assert.True(inv.tooltip.activeSelf);
		Drag(0, 1);
		Host.SetAxis("Mouse ScrollWheel", -1f);
		Host.Run(1f);
		// One second of scrolling down leaves the list at 222. Scrolling up for a second brings it
		// back to 0.
		Assert.Equal(222f, inv.scrollParent.transform.localPosition.y);
		Host.SetAxis("Mouse ScrollWheel", 1f);
		Host.Run(1f);
		Assert.Equal(0f, inv.scrollParent.transform.localPosition.y);
		inv.inventory_closed();
		// Closing writes the file, logs the commit message and queues the closeInv animation on
		// breedCtr.
		Assert.Contains("COMMITED.", Host.logged);
		Assert.Equal("closeInv", breed.GetComponent<Animation>().queued[0]);
		inv.OpenInventory();
		// Reopening reads the swapped order back from the file: the hat (id 2) is now first and
		// the gem second.
		Assert.Same(inv.item_icons[2], Icon(0));
		Assert.Same(inv.item_icons[1], Icon(1));
	}

	[Fact]
	public void EquipSlotsKeepTheirType() {
		Build(1, 1, 2, 1);
		Drag(0, 71); // the gem is no torso
		Drag(1, 70);
		Drag(70, 0); // the hat onto the gem would swap the gem into the hat slot
		Assert.Same(inv.item_icons[1], Icon(0));
		Assert.Same(inv.item_icons[2], Icon(70));
		// The torso slot stays empty because the gem's drag onto it was refused.
		Assert.Null(Icon(71));
	}

	[Fact]
	public void EditedFileIsRefused() {
		Build(1, 1, 2, 1);
		Drag(0, 1);
		Save(3, 1); // the file changes while the window is open
		// The file no longer matches what was loaded, so closing logs a warning. On reopening,
		// slot 0 shows the edited torso (id 3), so the drag was not written over the edit.
		inv.inventory_closed();
		Assert.Contains("STOP CHEATING!", Host.logged);
		inv.OpenInventory();
		Assert.Same(inv.item_icons[3], Icon(0));
		File.WriteAllText(file, File.ReadAllText(file).Substring(0, 500)); // cut short
		inv.OpenInventory();
		// A truncated file loads with nothing in slot 0.
		Assert.Null(Icon(0));
	}
}
