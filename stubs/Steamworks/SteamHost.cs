// A plain stand-in for Steam (Steamworks.NET), not the real library: the host side and the state.
using System;
using System.Collections.Generic;

namespace Steamworks {

	// Not Steam API: lets one process play several users.
	public static class SteamHost {
		internal static CSteamID me;
		internal static Dictionary<CSteamID, string> names = new();
		internal static Dictionary<CSteamID, List<CSteamID>> lobbies = new();
		internal static Dictionary<CSteamID, Queue<(CSteamID, byte[])>> inboxes = new();
		internal static HashSet<(CSteamID, CSteamID)> seen = new(); // (receiver, sender)
		internal static List<(CSteamID, Delegate)> callbacks = new();
		internal static List<(CSteamID, Action)> events = new(); // (user, its callbacks' run), till SteamAPI.RunCallbacks
		internal static Dictionary<(CSteamID, string), int> stats = new();
		internal static HashSet<(CSteamID, string)> achieved = new();

		public static void SetCurrentUser(CSteamID id, string personaName) { me = id; names[id] = personaName; }

		public static void CreateLobby(CSteamID lobby, CSteamID owner, params CSteamID[] members) {
			var m = new List<CSteamID> { owner };
			foreach (CSteamID id in members) if (!m.Contains(id)) m.Add(id);
			lobbies[lobby] = m;
			LobbyChanged(lobby);
		}

		// another user joins the lobby; its members hear of it (LobbyChatUpdate_t)
		public static void JoinLobby(CSteamID lobby, CSteamID user) {
			lobbies[lobby].Add(user);
			LobbyChanged(lobby);
		}

		internal static void LobbyChanged(CSteamID lobby) {
			foreach (CSteamID member in lobbies[lobby]) Raise(member, new LobbyChatUpdate_t());
		}

		public static int Pending(CSteamID user) { return Inbox(user).Count; }

		public static void Reset() {
			me = CSteamID.Nil;
			names.Clear(); lobbies.Clear(); inboxes.Clear(); seen.Clear(); callbacks.Clear(); events.Clear(); stats.Clear(); achieved.Clear();
		}

		internal static Queue<(CSteamID, byte[])> Inbox(CSteamID user) {
			if (!inboxes.TryGetValue(user, out var q)) inboxes[user] = q = new();
			return q;
		}

		// Queues the event for the user's callbacks for T, which run at that user's SteamAPI.RunCallbacks.
		internal static void Raise<T>(CSteamID user, T param) {
			events.Add((user, () => {
				foreach (var c in callbacks.ToArray())
					if (c.Item1 == user && c.Item2 is Callback<T>.DispatchDelegate d) d(param);
			}));
		}
	}
}
