/*
 * Connects to a game host at a caller-given address and port, binding the socket to the device's
 * current address. It follows the same pattern as the robot client: the asynchronous connect
 * callback only records the outcome, and Update on the main thread reacts to it. On success,
 * Update hands the socket to ServerService.AddAppConnection and then calls the connect callback.
 * instance is set in Awake. The static player properties need a completed connection, because they
 * read it without a null check.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using SimpleJSON;
using System.Net;

namespace ZalleRia {
    public class GameClient : MonoBehaviour {
        enum State {
            IDLE,
            CONNECTING,
            CONNECTED,
            CONNECT_FAILED,
            CONNECT_SUCCESS
        };
        static GameClient instance = null;
        Socket s;
        int host_port;
        string host_ip = string.Empty;
        Action<bool> connect_callback;
        State state;
        Connection connection;

        // Use this for initialization
        void Awake() {
            instance = this;
        }

        void Start() {
        }

        // Update is called once per frame
        void Update() {
            // The callback thread only flags CONNECT_SUCCESS, so the Connection is registered here
            // on the main thread.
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
            }
        }

        public static Connection CurrentConnection {
            get { return instance.connection; }
        }

        public static void Connect(string ip, int port, Action<bool> connect_callback_) {
            instance.connect(ip, port, connect_callback_);
        }



        void connect(string ip, int port, Action<bool> connect_callback_) {
            this.connect_callback = connect_callback_;
            this.host_ip = ip;
            this.host_port = port;
            s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // IPAddress.Parse throws if NetworkService.IPAddress is not a valid address. That
            // happens before state changes, and in that case the connect callback is never called.
            IPAddress read_address = IPAddress.Parse(NetworkService.IPAddress);

            EndPoint local = new IPEndPoint(read_address, 0); // port chosen automatically
            s.Bind(local);
            state = State.CONNECTING;
            s.BeginConnect(host_ip, host_port, new AsyncCallback(ConnectCallback), this);

            Debug.Log("GameClient connecting to " + host_ip + " on port " + host_port);
        }

        public void connected() {
            state = State.CONNECT_SUCCESS;
            Debug.Log("GameClient connected to " + this.s.RemoteEndPoint.ToString());
        }

        public void connect_failed() {
            state = State.CONNECT_FAILED;
            Debug.Log("GameClient Connection failed to " + this.host_ip + ":" + this.host_port);
        }

        public Socket socket {
            get { return s; }
        }

        void addConnection(Socket sock) {
            // The Connection object is whatever AddAppConnection returns; this class does not
            // build one itself.
            this.connection = ServerService.AddAppConnection(sock);
        }

        /// <summary>
        /// Throws NullReferenceException when read or set before a connection has been established.
        /// </summary>
        public static string PlayerName {
            get { return instance.connection.PlayerName; }
            set { instance.connection.PlayerName = value; }
        }

        public static string PlayerIP {
            get { return instance.connection.PlayerIP; }
        }

        /// <summary>
        /// Runs on a thread-pool thread: EndConnect throwing marks the attempt as failed, and
        /// Update then reports it to the connect callback.
        /// </summary>
        static void ConnectCallback(IAsyncResult ar) {
            GameClient p = (GameClient)ar.AsyncState;
            try {
                p.socket.EndConnect(ar);
                p.connected();
            } catch (Exception ex) {
                Debug.Log(ex);
                p.connect_failed();
            }
        }
    }
}
