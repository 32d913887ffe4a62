/*
 * Opens one TCP connection from the phone to the robot and sends framed commands over it, with
 * static methods forwarding to the single instance that init() registers. init() must run before
 * any static member is used, because they all dereference instance. Connect binds to local_address
 * and starts an asynchronous connect whose completion callback only records success or failure in
 * state. Update, on Unity's main thread, then builds the Connection child object and calls the
 * connect callback. Replies come back through Dispatch to whichever reply callback the latest send
 * supplied.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using ZalleRia;
using System.Net.Sockets;
using System.Net;

namespace ZalleRia {
    public class ClientService : MonoBehaviour {
        /// <summary>
        /// CONNECT_SUCCESS and CONNECT_FAILED are written by the socket callback and consumed by
        /// Update, which moves them on to CONNECTED or IDLE.
        /// </summary>
        enum State {
            IDLE,
            CONNECTING,
            CONNECTED,
            CONNECT_FAILED,
            CONNECT_SUCCESS
        };
        /// <summary>
        /// Stays null until init() runs, so static calls made before that throw
        /// NullReferenceException.
        /// </summary>
        private static ClientService instance = null;
        Socket s;
        Action<bool> connect_callback; // called after connect attempt
        /// <summary>
        /// Only one reply callback is held, and each send or sendraw replaces it, so a reply that
        /// arrives late goes to the newest callback.
        /// </summary>
        Action<byte[]> reply_callback; // called after reply from server received
        // Settings: the robot's address and port on its own access point, and the phone's address there.
        public static int port = 4117;
        public static string host = "192.168.1.1";
        public static string local_address = "192.168.1.100";
        State state;
        /// <summary>
        /// connections keeps every Connection this service added, and connection is the newest one,
        /// which is the one send and disconnect use.
        /// </summary>
        List<Connection> connections = new List<Connection>();
        Connection connection;

        void Awake() {
        }

        public ClientService Instance() {
            return instance;
        }

        public void init(){
            instance = this;
        }
        // Use this for initialization
        void Start() {
        }

        // Update is called once per frame
        void Update() {
            // Creating GameObjects has to happen on the main thread, so the success and failure
            // handling waits here rather than running in ConnectCallback.
            if (state == State.CONNECT_SUCCESS) {
                addConnection(this.s);
                state = State.CONNECTED;
                if (connect_callback != null) {
                    connect_callback(true);
                }
            } else if (state == State.CONNECT_FAILED) {
                state = State.IDLE;
                if (connect_callback != null) {
                    connect_callback(false);
                }
            } else if (state == State.CONNECTED) {

            }
        }

        public Socket socket {
            get { return s; }
        }

        public static bool IsConnected {
            get { return (instance.state == State.CONNECTED); }
        }

        public static void Connect(Action<bool> connect_callback_ = null) {
            instance.connect(connect_callback_);
        }

        void connect(Action<bool> connect_callback_) {
            this.connect_callback = connect_callback_;

            string ip_address = NetworkService.IPAddress;

            // The connect is attempted only when the device's current address equals
            // local_address. Otherwise failure is reported at once, synchronously, and state is
            // left as it was.
            if (ip_address == local_address) {
                s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Port 0 lets the OS pick a free local port, while the bind fixes the outgoing
                // interface to local_address.
                EndPoint local = new IPEndPoint(IPAddress.Parse(local_address), 0);
                s.Bind(local);
                state = State.CONNECTING;
                s.BeginConnect(host, port, new AsyncCallback(ConnectCallback), this);

                Debug.Log("ClientService connecting to " + host + " on port " + port);
            }
            else
            {
                Debug.Log("ClientService connect() bad ip address " + ip_address);
                if (connect_callback != null) {
                    connect_callback(false);
                }
            }
        }

        public static void Disconnect() {
            instance.disconnect();
        }

        void disconnect() {
            removeConnection();
            clearActions();
            state = State.IDLE;
        }

        public static void ClearActions() {
            instance.clearActions();
        }

        public void clearActions() {
            connect_callback = null;
            reply_callback = null;
        }

        public static void Close() {
            Debug.Log("ClientService - Closed called from Connection");
        }

        /// <summary>
        /// Does nothing when no connection exists, so calling Disconnect twice is harmless.
        /// </summary>
        void removeConnection() {
            if (connection != null) {
                connections.Remove(connection);
                connection.Close();
                // Unity defers Destroy to the end of the frame, and unparenting first takes the
                // object out of this service's hierarchy right away.
                connection.transform.SetParent(null);
                Destroy(connection.gameObject);
                connection = null;
            }

        }

        public void connected() {
            state = State.CONNECT_SUCCESS;
            Debug.Log("ClientService connected to " + this.s.RemoteEndPoint.ToString());
        }

        public void connect_failed() {
            state = State.CONNECT_FAILED;
            Debug.Log("ClientService Connection failed to " + host + ":" + port);
        }

        /// <summary>
        /// Runs on a thread-pool thread with the ClientService passed to BeginConnect as
        /// AsyncState. EndConnect throws when the connect failed, which sends control to
        /// connect_failed, and both paths only set state and log.
        /// </summary>
        static void ConnectCallback(IAsyncResult ar) {
            ClientService p = (ClientService)ar.AsyncState;
            try {
                p.socket.EndConnect(ar);
                p.connected();
            } catch (Exception ex) {
                Debug.Log(ex);
                p.connect_failed();
            }
        }

        Connection addConnection(Socket _sock) {
            IPEndPoint endpoint = _sock.RemoteEndPoint as IPEndPoint;

            GameObject go = new GameObject(endpoint.Address.ToString());
            Connection c = go.AddComponent<Connection>();
            c.s = _sock;
            c.s.NoDelay = true;
            go.SetActive(true);
            go.transform.SetParent(this.transform);

            c.PlayerIP = endpoint.Address.ToString();
            c.use_client_service = true;

            lock (connections) {
                connections.Add(c);
                // This is the same object as c, which has just been appended to the list.
                connection = connections[connections.Count - 1];
            }

            c.state = Connection.State.CONNECTED;
            return c;
        }

        /***** SEND *****/
        public static void SendRaw(byte[] data, Action<byte[]> reply_callback_ = null, bool reply_on_send_ = false) {
            instance.sendraw(data, reply_callback_, reply_on_send_);
        }

        public void sendraw(byte[] data, Action<byte[]> reply_callback_ = null, bool reply_on_send_ = false) {
            this.reply_callback = reply_callback_;
            // sendraw passes data through unchanged, with no size or command header.
            this.connection.Send(data);
        }

        public static void Dispatch(byte[] b) {
            instance.dispatch(b);
        }

        public static void Send(ushort cmd, byte[] data, Action<byte[]> reply_callback_ = null, bool reply_on_send_ = false) {
            instance.send(cmd, data, reply_callback_, reply_on_send_);
        }

        public void send(ushort cmd, byte[] data, Action<byte[]> reply_callback_ = null, bool reply_on_send_ = false) {
            this.reply_callback = reply_callback_;
            // The size covers a 4-byte length, a 2-byte command and the payload, so a 10-byte
            // payload gives 16. BitConverter writes both header fields in the machine's byte
            // order.
            uint size = (uint)(data.Length + 2 + 4);
            byte[] bytes = new byte[size];
            byte[] size_bytes = BitConverter.GetBytes(size);
            Array.Copy(size_bytes, 0, bytes, 0, size_bytes.Length);
            byte[] cmd_bytes = BitConverter.GetBytes(cmd);
            Array.Copy(cmd_bytes, 0, bytes, 4, cmd_bytes.Length);
            // The payload starts at offset 6, right after the length at offsets 0 to 3 and the
            // command at offsets 4 and 5.
            Array.Copy(data, 0, bytes, 6, data.Length);

            this.connection.Send(bytes);
        }

        /// <summary>
        /// Passes the received bytes to the current reply callback and logs an error when none is
        /// registered.
        /// </summary>
        void dispatch(byte[] b) {
            if (this.reply_callback != null) {
                this.reply_callback(b);
            } else {
                Debug.LogError("ClientService dispatch reply_callback is null");
            }
        }
    }
}
