// Stand-in for the engine's legacy networking (Network, NetworkView, RPCs, BitStream): plain one-process replacement, written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2 }
	public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
	/// <summary>
	/// Only NoError exists here, so every call returning this type reports success, whereas Unity's
	/// enum also lists connection failures such as a refused or timed-out connection.
	/// </summary>
	public enum NetworkConnectionError { NoError = 0 }

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public struct NetworkPlayer {
		internal readonly int index;
		public NetworkPlayer(int index) { this.index = index; }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer p && p.index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public struct NetworkViewID {
		internal readonly int id;
		internal readonly bool scene;
		readonly NetworkPlayer ownerP;
		public NetworkViewID(int id, NetworkPlayer owner, bool scene = false) { this.id = id; ownerP = owner; this.scene = scene; }
		public static NetworkViewID unassigned { get { return default(NetworkViewID); } }
		public NetworkPlayer owner { get { return ownerP; } }
		public bool isMine { get { return ownerP == Network.player; } }
		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id && a.scene == b.scene && a.ownerP == b.ownerP; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return !(a == b); }
		public override bool Equals(object o) { return o is NetworkViewID v && v == this; }
		public override int GetHashCode() { return id * 31 + ownerP.index; }
		public override string ToString() { return this == unassigned ? "Unassigned" : (scene ? "SceneID: " : "AllocatedID: ") + id; }
	}

	public struct NetworkMessageInfo {
		readonly double stamp;
		/// <summary>
		/// The sender and view arguments are dropped and only the time is kept, so this type has no
		/// sender or networkView property, unlike Unity's NetworkMessageInfo, which exposes both.
		/// </summary>
		internal NetworkMessageInfo(NetworkPlayer sender, double timestamp, NetworkView view) { stamp = timestamp; }
		public double timestamp { get { return stamp; } }
	}

	public class BitStream {
		internal readonly List<object> values = new List<object>();
		readonly Queue<object> input;
		internal BitStream(Queue<object> input) { this.input = input; }
		public bool isReading { get { return input != null; } }
		/// <summary>
		/// Only int, Vector3 and Quaternion can be written or read here, while Unity's BitStream
		/// also serializes bool, char, short, float, NetworkPlayer and NetworkViewID.
		/// </summary>
		void Serial<T>(ref T value) { if (input == null) values.Add(value); else value = (T)input.Dequeue(); }
		public void Serialize(ref int value) { Serial(ref value); }
		public void Serialize(ref Vector3 value) { Serial(ref value); }
		public void Serialize(ref Quaternion value) { Serial(ref value); }
	}

	// One message that leaves this process: an RPC, a Network.Instantiate/Destroy or a view's serialized state.
	// Target is set when the RPC was sent to one player; otherwise Mode says who gets it.
	public class NetworkRecord {
		public NetworkViewID ViewID;
		public string Method;
		public RPCMode Mode;
		public NetworkPlayer? Target;
		public object[] Args;
		public NetworkPlayer Sender;
		public int Group;
		public override string ToString() { return Method + " " + ViewID + " " + (Target.HasValue ? "to " + Target : Mode.ToString()) + " (" + string.Join(", ", Args) + ")"; }
	}

	public class NetworkView : Behaviour {
		NetworkViewID id;
		public Component observed;
		public int group;

		// A view made by a scene builder gets the next scene ID, owned by the server.
		internal override void OnAdded() { id = new NetworkViewID(Network.NextSceneID(), new NetworkPlayer(0), true); }

		public NetworkViewID viewID { get { return id; } set { id = value; } }
		public bool isMine { get { return id.isMine; } }
		public NetworkPlayer owner { get { return id.owner; } }

		public void RPC(string name, RPCMode mode, params object[] args) {
			if (!Network.Connected) { Debug.LogWarning("Can't send RPC function since no connection was started."); return; }
			bool serverHere = mode == RPCMode.Server && Network.isServer;
			if (!serverHere) Network.Post(Record(name, args, mode), mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered);
			if (serverHere || mode == RPCMode.All || mode == RPCMode.AllBuffered) Network.Call(this, name, Network.player, args);
		}
		NetworkRecord Record(string name, object[] args, RPCMode mode) {
			return new NetworkRecord { ViewID = id, Method = name, Mode = mode, Args = (object[])args.Clone(), Sender = Network.player, Group = group };
		}
	}

	public static class Network {
		static NetworkPeerType peer;
		static NetworkPlayer me = new NetworkPlayer(0);
		static int nextViewID;
		public static readonly List<NetworkRecord> Outbox = new List<NetworkRecord>();
		public static readonly List<NetworkRecord> Buffered = new List<NetworkRecord>();

		public static NetworkPeerType peerType { get { return peer; } }
		public static bool isServer { get { return peer == NetworkPeerType.Server; } }
		public static bool isClient { get { return peer == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get { return me; } }
		/// <summary>
		/// Local game time is returned, whereas Unity's Network.time is a network clock, not
		/// Time.time.
		/// </summary>
		public static double time { get { return Time.time; } }
		internal static bool Connected { get { return isServer || isClient; } }

		// This process becomes a client (player "1") of a server that the host plays.
		public static NetworkConnectionError Connect(string IP, int remotePort) {
			// IP and port are ignored and nothing is contacted: the call always succeeds at once
			// and sends OnConnectedToServer before returning, whereas Unity connects
			// asynchronously and later sends OnConnectedToServer or OnFailedToConnect.
			peer = NetworkPeerType.Client;
			me = new NetworkPlayer(1);
			Broadcast("OnConnectedToServer", null, false);
			return NetworkConnectionError.NoError;
		}
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			// The connection count, port and NAT flag are ignored, NoError always comes back, and
			// OnServerInitialized is sent before the method returns.
			peer = NetworkPeerType.Server;
			me = new NetworkPlayer(0);
			Broadcast("OnServerInitialized", null, false);
			return NetworkConnectionError.NoError;
		}
		public static void Disconnect() { Disconnect(200); }
		/// <summary>
		/// The timeout is ignored; the drop happens at once.
		/// </summary>
		public static void Disconnect(int timeout) { if (Connected) Drop(NetworkDisconnection.Disconnected); }
		static void Drop(NetworkDisconnection why) {
			peer = NetworkPeerType.Disconnected;
			me = new NetworkPlayer(0);
			Buffered.Clear();
			Broadcast("OnDisconnectedFromServer", why, true);
		}

		// A local copy whose NetworkViews get fresh IDs owned by this player; then OnNetworkInstantiate.
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			Object copy = Object.Instantiate(prefab, position, rotation);
			GameObject go = copy as GameObject ?? ((Component)copy).gameObject;
			var all = new List<GameObject>();
			Engine.Descend(go, all);
			var views = all.SelectMany(g => g.GetComponents<NetworkView>()).ToList();
			foreach (var v in views) { v.viewID = new NetworkViewID(++nextViewID, me); v.group = group; }
			NetworkView first = views.FirstOrDefault();
			if (Connected)
				Post(new NetworkRecord { ViewID = first != null ? first.viewID : NetworkViewID.unassigned, Method = "Instantiate", Mode = RPCMode.OthersBuffered,
					Args = new object[] { prefab.name, position, rotation, group }, Sender = me, Group = group }, true);
			go.SendMessage("OnNetworkInstantiate", new NetworkMessageInfo(me, time, first), SendMessageOptions.DontRequireReceiver);
			return copy;
		}
		public static NetworkViewID AllocateViewID() { return new NetworkViewID(++nextViewID, me); }
		public static void Destroy(GameObject go) {
			var v = go.networkView;
			if (Connected) Post(new NetworkRecord { ViewID = v != null ? v.viewID : NetworkViewID.unassigned, Method = "Destroy", Mode = RPCMode.Others, Args = new object[0], Sender = me }, false);
			Object.Destroy(go);
		}
		public static void DestroyPlayerObjects(NetworkPlayer playerID) {
			foreach (var go in Engine.SceneObjects())
				if (go.GetComponents<NetworkView>().Any(v => !v.viewID.scene && v.viewID != NetworkViewID.unassigned && v.owner == playerID)) Destroy(go);
		}
		public static void RemoveRPCs(NetworkPlayer playerID) { Buffered.RemoveAll(r => r.Sender == playerID); }
		public static void RemoveRPCs(NetworkPlayer playerID, int group) { Buffered.RemoveAll(r => r.Sender == playerID && r.Group == group); }
		public static void RemoveRPCs(NetworkViewID viewID) { Buffered.RemoveAll(r => r.ViewID == viewID); }

		// Host side: what the other peers do.
		public static void ReceiveRPC(NetworkViewID view, string name, NetworkPlayer sender, params object[] args) {
			var v = FindView(view);
			if (v == null) Debug.LogError("Could't invoke RPC function '" + name + "' because the networkView '" + view + "' doesn't exist");
			else Call(v, name, sender, args);
		}
		public static NetworkPlayer PlayerConnected(int id) {
			var p = new NetworkPlayer(id);
			Broadcast("OnPlayerConnected", p, true);
			return p;
		}
		public static void PlayerDisconnected(NetworkPlayer p) { Broadcast("OnPlayerDisconnected", p, true); }
		public static void ServerLost() { if (Connected) Drop(NetworkDisconnection.LostConnection); }
		public static NetworkView FindView(NetworkViewID viewID) {
			foreach (var go in Engine.SceneObjects())
				foreach (var v in go.GetComponents<NetworkView>()) if (v.viewID == viewID) return v;
			return null;
		}

		/// <summary>
		/// Each call writes out every enabled, observed view this player owns, with no send rate
		/// and no choice of synchronization mode, while Unity sends state at Network.sendRate
		/// according to each view's stateSynchronization setting.
		/// </summary>
		internal static void EndFrame() {
			if (!Connected) return;
			foreach (var go in Engine.SceneObjects()) {
				if (!go.active) continue;
				foreach (var v in go.GetComponents<NetworkView>()) {
					if (!v.enabled || v.observed == null || !v.isMine) continue;
					var s = new BitStream(null);
					Serialize(v, s);
					if (s.values.Count > 0) Outbox.Add(new NetworkRecord { ViewID = v.viewID, Method = "Serialize", Mode = RPCMode.Others, Args = s.values.ToArray(), Sender = me, Group = v.group });
				}
			}
		}
		internal static void Reset() {
			peer = NetworkPeerType.Disconnected;
			me = new NetworkPlayer(0);
			nextViewID = 0;
			Outbox.Clear();
			Buffered.Clear();
		}

		internal static int NextSceneID() {
			int max = 0;
			foreach (var go in Engine.SceneObjects())
				foreach (var c in go.components) if (c is NetworkView v && !v.destroyed && v.viewID.scene) max = Math.Max(max, v.viewID.id);
			return max + 1;
		}
		internal static void Post(NetworkRecord r, bool buffered) {
			Outbox.Add(r);
			if (buffered) Buffered.Add(r);
		}
		static void Broadcast(string message, object value, bool hasValue) {
			foreach (var go in Engine.SceneObjects()) {
				if (!go.active) continue;
				if (hasValue) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
				else go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}

		// Calls the [RPC] method of that name on every script of the view's object; a trailing
		// NetworkMessageInfo parameter gets the sender and the time.
		internal static void Call(NetworkView view, string name, NetworkPlayer sender, object[] args) {
			bool found = false;
			foreach (var c in view.gameObject.components.ToArray()) {
				var b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				var m = Find(b.GetType(), name, true);
				if (m == null) continue;
				found = true;
				var ps = m.GetParameters();
				int n = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo) ? ps.Length - 1 : ps.Length;
				if (n != args.Length) {
					Debug.LogError("Sending RPC '" + name + "' failed because the number of supplied parameters doesn't match the rpc declaration. Expected " + n + " but got " + args.Length + " parameters.");
					continue;
				}
				var call = new object[ps.Length];
				for (int i = 0; i < n; i++) {
					Type t = ps[i].ParameterType;
					call[i] = args[i] != null && !t.IsInstanceOfType(args[i]) && t.IsPrimitive && args[i] is IConvertible ? Convert.ChangeType(args[i], t) : args[i];
				}
				if (n < ps.Length) call[n] = new NetworkMessageInfo(sender, time, view);
				var r = Engine.Invoke(b, m, call) as IEnumerator;
				if (r != null) Engine.StartRoutine(b, r);
			}
			if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + view.name + "'");
		}
		static void Serialize(NetworkView v, BitStream s) {
			if (v.observed is Transform t) {
				Vector3 p = t.position;
				Quaternion q = t.rotation;
				s.Serialize(ref p);
				s.Serialize(ref q);
				if (s.isReading) { t.position = p; t.rotation = q; }
				return;
			}
			var b = v.observed as MonoBehaviour;
			var m = b == null ? null : Find(b.GetType(), "OnSerializeNetworkView", false);
			if (m == null) return;
			var info = new NetworkMessageInfo(s.isReading ? v.owner : me, time, v);
			Engine.Invoke(b, m, m.GetParameters().Length == 2 ? new object[] { s, info } : new object[] { s });
		}
		static MethodInfo Find(Type type, string name, bool rpc) {
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && (!rpc || Attribute.IsDefined(m, typeof(RPC), true))) return m;
			return null;
		}
	}
}
