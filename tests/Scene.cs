using System.IO;
using Steamworks;
using UnityEngine;

// builds one machine's scene in code, as Unity would load it; the other end plays through raw packets
public static class Scene {
	public static readonly CSteamID host = (CSteamID)76561190000000001UL;
	public static readonly CSteamID client = (CSteamID)76561190000000002UL;
	public static readonly CSteamID lobbyId = (CSteamID)4000UL;

	public static GameObject net, cam;
	public static GameplayGod god;
	public static Map_Control map;
	public static lobbyGod lobby;

	// a fresh engine and Steam: this machine is `me`, in a lobby of the host and the client, in `level`
	public static void Build(string level, CSteamID me) {
		Host.Reset();
		SteamHost.Reset();
		Application.dataPath = Path.Combine(Path.GetTempPath(), "game_tests", Path.GetRandomFileName());
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "StreamingAssets"));
		SteamHost.SetCurrentUser(client, "Bob");
		SteamHost.SetCurrentUser(host, "Alice");
		SteamHost.SetCurrentUser(me, me == host ? "Alice" : "Bob");
		SteamHost.CreateLobby(lobbyId, host, client);
		Application.LoadLevel(level);

		net = new GameObject("netManage");
		net.tag = "netManage";
		god = net.AddComponent<GameplayGod>();
		lobby = net.AddComponent<lobbyGod>();
		map = net.AddComponent<Map_Control>();
		net.AddComponent<Extra_Control>();
		net.AddComponent<Linguist>();
		net.AddComponent<Music_Control>();
		map.chatBox = new GameObject("chat").AddComponent<UnityEngine.UI.Text>();
		god.pregame_fade = new GameObject("pregame_fade");
		pregame_fade_scr fade = god.pregame_fade.AddComponent<pregame_fade_scr>();
		fade.fade = god.pregame_fade.AddComponent<UnityEngine.UI.Image>();
		fade.clock = new GameObject("clock").AddComponent<UnityEngine.UI.Text>();
		fade.scoreboard = new GameObject("scoreboard").AddComponent<UnityEngine.UI.Text>();
		map.healthGUI_ = new GameObject("health").AddComponent<UnityEngine.UI.Text>();

		cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<mainMenu_ctr>();
		cam.AddComponent<botSelectionControl>();

		lobby.host = me == host;
		lobby.inLobby = true;
		lobby.current_lobbyID = (ulong)lobbyId;
		Host.Frame(); // the lobby's members are listed (LobbyChatUpdate_t)
		god.game_host_ID = host;
	}

	// the game from the start: Alice hosts, Bob joins; Alice picks the game type and map (and a bot), starts; both breed for a second and load the map
	public static Host.Machine[] ToMap(int gametype, int map, bool bot) {
		Host.Reset();
		SteamHost.Reset();
		Host.Machine a = Program.Machine(Program.alice, true), b = Program.Machine(Program.bob, false);
		SteamHost.CreateLobby(lobbyId, Program.alice, Program.bob);
		Program.Play(1.5f, a, b);
		Program.Use(a);
		mainMenu_ctr menu = Camera.main.GetComponent<mainMenu_ctr>();
		menu.click_gamemode_button(gametype, 0, "");
		menu.click_gamemode_button(map, 1, "");
		if (bot) Camera.main.GetComponent<botSelectionControl>().host_add_bot(1);
		menu.host_change_setting(1, 1);
		menu.start_button();
		Program.Play(4f, a, b);
		return new[] { a, b };
	}

	// `from` sends a packet to `to`, as that machine's GameplayGod would; it waits in the inbox
	public static void Send(CSteamID from, CSteamID to, int type, params byte[] msg) {
		CSteamID me = SteamUser.GetSteamID();
		SteamHost.SetCurrentUser(from, SteamFriends.GetFriendPersonaName(from));
		god.net_toOne(type, msg, true, to);
		SteamHost.SetCurrentUser(me, SteamFriends.GetFriendPersonaName(me));
	}
}
