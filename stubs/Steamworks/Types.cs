// A plain stand-in for Steam (Steamworks.NET), not the real library: the types the game uses.
namespace Steamworks {

	public struct CSteamID {
		public ulong m_SteamID;
		public static readonly CSteamID Nil = new();

		public static explicit operator CSteamID(ulong id) { return new() { m_SteamID = id }; }
		public static explicit operator ulong(CSteamID id) { return id.m_SteamID; }
		public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
		public static bool operator !=(CSteamID a, CSteamID b) { return a.m_SteamID != b.m_SteamID; }
		public override bool Equals(object other) { return other is CSteamID o && o == this; }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public enum EP2PSend { k_EP2PSendUnreliable, k_EP2PSendUnreliableNoDelay, k_EP2PSendReliable, k_EP2PSendReliableWithBuffering }

	public struct P2PSessionRequest_t {
		public CSteamID m_steamIDRemote;
	}

	// A member joined or left a lobby the user is in.
	public struct LobbyChatUpdate_t {}

	// Belongs to the user who was current at Create; only that user's events reach it.
	public class Callback<T> {
		public delegate void DispatchDelegate(T param);

		public static Callback<T> Create(DispatchDelegate func) {
			SteamHost.callbacks.Add((SteamHost.me, func));
			return new Callback<T>();
		}
	}
}
