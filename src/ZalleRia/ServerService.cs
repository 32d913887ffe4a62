/*
 * Runs a TCP server for the app. init binds a listener on every IPv4 interface and starts an
 * asynchronous accept, whose callback queues the socket and sets accept_state; Update then wraps
 * queued sockets in Connection GameObjects and starts the next accept. Outgoing messages are
 * framed as a 4-byte total length, a 2-byte command and the payload. Frames passed to Dispatch are
 * matched to registered callbacks by the command at offset 4, and cancelled callbacks are removed
 * only on the next Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
namespace ZalleRia {
public class ServerService : MonoBehaviour {
		static ServerService instance = null;
		Socket listener;

		// The app's port for the robot's link; a setting, so that a run can choose a free one.
		public static int AppPort = 4118;

		/// <summary>
		/// Copied from AppPort when the component is created, so later changes to AppPort do not
		/// move an existing server.
		/// </summary>
		int port = AppPort;

		AcceptState accept_state = AcceptState.IDLE;

		List<Connection> connections = new List<Connection>();
		List<Socket> newconnections = new List<Socket>();
		/// <summary>
		/// Rewritten inside the connections lock after each add or removal, and ConnectionCount
		/// reads it without locking.
		/// </summary>
		volatile int connections_count = 0;

		public class Callback {
			public ushort cmd;
			public byte sub;
			public string id = string.Empty;
			public Action<Callback> callback;
			/// <summary>
			/// Set to the matching frame just before the callback runs.
			/// </summary>
			public byte[] buffer;
		}

		List<Callback> callbacks = new List<Callback>();
		List<Callback> cancel_callbacks = new List<Callback>();

		public class Command {
			public byte cmd;
			public byte sub;
			public byte[] buffer;
		}

		List<Command> commands = new List<Command>();

		void Awake() {
		}

		public ServerService Instance() {
			return instance;
		}

		public void init() {
			// instance is set here rather than in Awake, so null-checked static members do nothing
			// until init runs; Bind throws if the port is already taken.
			instance = this;
			IPEndPoint server = new IPEndPoint(IPAddress.Any, port);
			listener = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
			listener.Bind(server);
			listener.Listen(100);
			accept();
		}

		void Start() {
		}

		void OnDestroy() {
			// Closing the listener ends the pending accept; AcceptCallback catches the resulting
			// exception and returns.
			close(string.Empty);
			if (listener != null)
				listener.Close();
		}

		void Update() {
			// Only one accept is pending at a time; the next one starts after queued sockets are
			// wrapped.
			if (accept_state == AcceptState.GOT_ONE) {
				Debug.Log("got a connection");
				addConnections();
				accept();
			}

			removeCallbacks();

		}

		public static int Port {
			get {
				if (instance != null)
					return instance.port;
				return 0;
			}
		}

		public static int ConnectionCount {
			get {
				if (instance != null)
					return instance.connections_count;
				return 0;
			}
		}

		void addConnections() {
			for(int i=0;i<newconnections.Count;i++){
				addConnection(newconnections[i]);
			}
			newconnections.Clear();
		}

		public static Connection AddAppConnection(Socket s) {
			return instance.addAppConnection(s);
		}

		/// <summary>
		/// Unlike addConnection, marks the connection as the app's and gives it the id app, so
		/// id-based sends and closes can target it.
		/// </summary>
		Connection addAppConnection(Socket s) {
			IPEndPoint addr = s.RemoteEndPoint as IPEndPoint;
			GameObject connection = new GameObject(("app " + addr.Address));
			Connection con = connection.AddComponent<Connection>();
			con.s = s;
			con.App = true;
			con.id = "app";
			// Disables Nagle's algorithm so small frames go out without delay.
			con.s.NoDelay = true;
			connection.SetActive(true);
			connection.transform.SetParent(transform);
			con.PlayerIP = addr.Address.ToString();
			lock (connections) {
				connections.Add (con); // lock this
				connections_count = connections.Count;
			}
			con.state = Connection.State.CONNECTED;
			return con;
		}

		Connection addConnection(Socket s) {
			IPEndPoint addr = s.RemoteEndPoint as IPEndPoint;
			GameObject connection = new GameObject((addr.Address).ToString());
			Connection con = connection.AddComponent<Connection>();
			con.s = s;
			con.s.NoDelay = true;
			connection.SetActive(true);
			connection.transform.SetParent(transform);
			con.PlayerIP = addr.Address.ToString();
			lock (connections) {
				connections.Add (con); // lock this
				connections_count = connections.Count;
			}
			con.state = Connection.State.CONNECTED;
			return con;
		}

		enum AcceptState {
			IDLE,
			WAITING,
			GOT_ONE
		}

		public void accept() {
			Debug.Log("waiting for new connections ...");
			accept_state = AcceptState.WAITING;
			listener.BeginAccept(new AsyncCallback(AcceptCallback),listener);
		}

		public static void AcceptCallback(IAsyncResult ar) {
			Socket listener = (Socket) ar.AsyncState;
			Socket handler;
			try {
				handler = listener.EndAccept(ar);
			} catch (ObjectDisposedException) {
				return;
			} catch (SocketException) {
				// The listener was closed while this accept was pending.
				return;
			}
			// Runs on a thread-pool thread; the socket waits in newconnections until Update picks
			// it up.
			instance.newconnections.Add(handler);
			instance.accept_state = AcceptState.GOT_ONE;
		}

		void _dispatch(byte[] b, string id) {
			int c = callbacks.Count;
			// The id argument and each callback's id and sub are not compared, so every callback
			// registered for this command gets the frame.
			ushort cmd =  BitConverter.ToUInt16(b,4);
			for (int i =0; i < c;i++) {
				if (callbacks[i].cmd == cmd) {
					callbacks[i].buffer = b;
					callbacks[i].callback(callbacks[i]);
				}
			}
		}

		public static void Dispatch(byte[] b, string id) {
			if (instance != null)
				instance._dispatch(b, id);
		}

		void _send(string id, byte[] bytes) {
			int c = connections.Count;
			for (int i = 0;i < c;i++) {
				// An empty id sends to every connection.
				if (id == string.Empty || id == connections[i].id) {
					connections[i].Send(bytes);
				}
			}
		}

		public static void Send(string id, ushort cmd, string json) {
			if (instance != null)
				instance.send(id, cmd, json);
		}
		public void send(string id, ushort cmd, string json) {
			// ASCII encoding turns any non-ASCII character into '?'.
			byte[] str = System.Text.Encoding.ASCII.GetBytes(json);
			sendBinary(id, cmd, str);
		}

		public static void SendRaw(string id, byte[] bytes) {
			if (instance != null)
				instance._send(id, bytes);
		}

		public static void SendBinary(string id, ushort cmd, byte[] bytes) {
			if (instance != null)
				instance.sendBinary(id, cmd, bytes);
		}

		public void sendBinary(string id, ushort cmd, byte[] bytes) {
			// The length counts the 6-byte header. A 10-byte payload gives len 16 in bytes 0-3,
			// the command in bytes 4-5 and the payload from byte 6, in the machine's byte order.
			uint len = (uint)bytes.Length + 6;
			byte[] b = new byte[len];
			byte[] a1 = BitConverter.GetBytes(len);
			Array.Copy(a1, 0, b, 0, a1.Length);
			byte[] a2 = BitConverter.GetBytes(cmd);
			Array.Copy(a2, 0, b, 4, a2.Length);
			Array.Copy(bytes, 0, b, 6, bytes.Length);
			_send(id, b);
		}

		public static void Close(string id) {
			if (instance != null)
				instance.close(id);
		}

		void close(string id) {
			List<Connection> remove = new List<Connection>();
			int cnt = connections_count;
			// Matches are collected and removed after the loop, so indices stay valid while
			// iterating.
			for (int i = 0; i < cnt;i++) {
				if (id == string.Empty || id == connections[i].id) {
					connections[i].Close();
					remove.Add(connections[i]);
					connections[i].transform.SetParent(null);
					Destroy(connections[i].gameObject);
				}
			}

			lock(connections) {
				for (int i = 0;i < remove.Count;i++)
					connections.Remove(remove[i]);
				connections_count = connections.Count;
			}
			remove.Clear();
		}

		void removeCallbacks() {
			int cnt = cancel_callbacks.Count;
			if (cnt > 0) {
				int c = callbacks.Count;
				for (int i = 0;i < cnt;i++) {
					for (int j = 0 ; j < callbacks.Count;j++) {
						if (callbacks[j] == cancel_callbacks[i]) {
							callbacks.RemoveAt(j);
							// Ends the inner loop after the first match, so each cancel removes
							// one registration.
							j = c;
						}
					}
				}
				cancel_callbacks.Clear();
			}
		}

		public static void Cancel(Callback c) {
			instance.cancel(c);
		}

		void cancel(Callback c) {
			// Removal waits for the next Update, so a cancelled callback can still fire until
			// then.
			if (c != null)
				cancel_callbacks.Add(c);
		}

		public static Callback Receive(ushort cmd, string id, Action<Callback> cb) {
			return instance.receive(cmd, id, cb);
		}

		Callback receive(ushort cmd, string id, Action<Callback> cb) {
			Callback c = new Callback();
			c.cmd = cmd;
			c.id = id;
			c.callback = cb;
			callbacks.Add(c);
			return c;
		}

		public static Callback Receive(byte cmd, byte sub, string id, Action<Callback> cb) {
			return instance.receive(cmd, sub, id, cb);
		}

		Callback receive(byte cmd, byte sub, string id, Action<Callback> cb) {
			Callback c = new Callback();
			// The byte command is widened to ushort and matched like the other overload's.
			c.cmd = cmd;
			c.id = id;
			c.sub = sub;
			c.callback = cb;
			callbacks.Add(c);
			return c;
		}

		public static string DebugString() {
			return instance.debugString();
		}

		string debugString() {
			string s = string.Format("SERVER: connections {0}\n", ConnectionCount);
			// Only the first connection's details are appended.
			if (ConnectionCount > 0)
				s += connections[0].DebugString();
			return s;
		}
	}
}
