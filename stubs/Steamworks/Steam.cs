// A plain stand-in for Steam (Steamworks.NET), not the real library: the API calls, in memory.
using System;
using System.Collections.Generic;
using static Steamworks.SteamHost;

namespace Steamworks {

	public static class SteamAPI {
		public static bool Init() { return true; } // the stand-in client is always running
		// the current user's events (new P2P sessions, lobby changes) reach their callbacks now
		public static void RunCallbacks() {
			foreach (var e in events.FindAll(e => e.Item1 == me)) { events.Remove(e); e.Item2(); }
		}
	}

	public static class SteamUser {
		public static CSteamID GetSteamID() { return me; }
	}

	public static class SteamFriends {
		public static string GetFriendPersonaName(CSteamID id) {
			return names.TryGetValue(id, out string name) ? name : "";
		}
	}

	// Stats and achievements of the current user.
	public static class SteamUserStats {
		public static bool SetAchievement(string name) { achieved.Add((me, name)); return true; }
		public static bool GetAchievement(string name, out bool pbAchieved) { pbAchieved = achieved.Contains((me, name)); return true; }
		public static bool SetStat(string name, int value) { stats[(me, name)] = value; return true; }
		public static bool GetStat(string name, out int value) { stats.TryGetValue((me, name), out value); return true; }
		public static bool StoreStats() { return true; }
	}

	// The first member of a lobby is its owner.
	public static class SteamMatchmaking {
		static List<CSteamID> Members(CSteamID lobby) {
			return lobbies.TryGetValue(lobby, out var m) ? m : new();
		}
		public static CSteamID GetLobbyOwner(CSteamID lobby) { return GetLobbyMemberByIndex(lobby, 0); }
		public static int GetNumLobbyMembers(CSteamID lobby) { return Members(lobby).Count; }
		public static CSteamID GetLobbyMemberByIndex(CSteamID lobby, int i) {
			var m = Members(lobby);
			return i >= 0 && i < m.Count ? m[i] : CSteamID.Nil;
		}
		public static void LeaveLobby(CSteamID lobby) { if (Members(lobby).Remove(me)) LobbyChanged(lobby); }
	}

	// One inbox per user; the channel is ignored.
	public static class SteamNetworking {
		public static bool SendP2PPacket(CSteamID to, byte[] data, uint cubData, EP2PSend type, int channel) {
			if (to == CSteamID.Nil || cubData > data.Length) return false;
			var from = me;
			Inbox(to).Enqueue((from, data.AsSpan(0, (int)cubData).ToArray()));
			if (seen.Add((to, from))) Raise(to, new P2PSessionRequest_t { m_steamIDRemote = from });
			return true;
		}
		public static bool IsP2PPacketAvailable(out uint msgSize) {
			var q = Inbox(me);
			msgSize = q.Count > 0 ? (uint)q.Peek().Item2.Length : 0;
			return q.Count > 0;
		}
		public static bool ReadP2PPacket(byte[] dest, uint cubDest, out uint msgSize, out CSteamID remote) {
			msgSize = 0;
			remote = CSteamID.Nil;
			var q = Inbox(me);
			if (q.Count == 0) return false;
			var p = q.Dequeue();
			msgSize = (uint)Math.Min(Math.Min(cubDest, (uint)dest.Length), p.Item2.Length);
			Array.Copy(p.Item2, dest, msgSize);
			remote = p.Item1;
			return true;
		}
		public static bool AcceptP2PSessionWithUser(CSteamID remote) {
			seen.Add((me, remote));
			return remote != CSteamID.Nil;
		}
	}
}
