/*
 * Finds and announces game lobbies over UDP port 4115. A host calls StartGame, after which Update
 * broadcasts a JSON lobby message with the game and player names to the subnet every two seconds.
 * A joiner calls JoinGame, which starts an asynchronous receive loop; matching messages are queued
 * as GameBroadcast objects on the socket callback thread, and Update drains the queue and hands
 * each to the join callback on the main thread. The static methods reach the instance set in
 * Awake, and the socket opened in Start must exist before JoinGame.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using SimpleJSON;

namespace ZalleRia {
    public class LobbyService : MonoBehaviour {
        enum State {
            IDLE,
            BROADCASTING,
            SCANNING
        }
        /// <summary>
        /// Used both to listen in Start and as the destination of lobby broadcasts, so hosts and
        /// joiners meet on it.
        /// </summary>
        static int udp_port = 4115;
        static int game_port = 4114;

        static LobbyService instance;
        State state;
        float timer = 0f;
        public UdpClient scanclient;
        string game_name = string.Empty, player_name = string.Empty;
        float delay = 2.0f;
        Action<GameBroadcast> join_callback;
        /// <summary>
        /// Shared between the receive callback thread and Update; every access locks the list.
        /// </summary>
        List<GameBroadcast> lobbies = new List<GameBroadcast>();

        // Use this for initialization
        void Awake() {
            instance = this;
        }

        void Start() {
            scanclient = new UdpClient(udp_port);
        }

        void OnDestroy() {
            if (scanclient != null) {
                scanclient.Close();
            }
        }

        // Update is called once per frame
        void Update() {
            if (state == State.BROADCASTING) {
                // Measured in real time, so broadcasting keeps its two-second pace regardless of
                // Time.timeScale.
                if (Time.realtimeSinceStartup - timer > delay) {
                    fire();
                    timer = Time.realtimeSinceStartup;
                }
            } else if (state == State.SCANNING) {
                dispatchLobbies();
            }
        }

        public static string PlayerName {
            get { return instance.player_name; }
        }

        void dispatchLobbies() {
            // Each queued lobby is passed to the callback once, then the queue is emptied;
            // repeated broadcasts from one host arrive as separate entries.
            lock (lobbies) {
                if (lobbies.Count > 0) {
                    for (int i = 0; i < lobbies.Count; i++) {
                        if (join_callback != null) {
                            join_callback(lobbies[i]);
                        }
                    }
                    lobbies.Clear();
                }
            }

        }

        public static void StartGame(string game_name_, string player_name_) {
            instance.startGame(game_name_, player_name_);
        }

        void startGame(string game_name_, string player_name_) {
            this.game_name = game_name_;
            this.player_name = player_name_;
            // A zero timer makes the first broadcast go out on the next Update once time since
            // startup exceeds the delay.
            timer = 0f;
            state = State.BROADCASTING;
        }

        public static void JoinGame(string player_name_, Action<GameBroadcast> c) {
            instance.joinGame(player_name_, c);
        }

        void joinGame(string player_name_, Action<GameBroadcast> c) {
            this.join_callback = c;
            this.player_name = player_name_;
            timer = 0f;
            state = State.SCANNING;
            // Starts one pending receive; Receive re-arms it after each datagram.
            scan();
        }

        void Receive(IAsyncResult ar) {
            // Points to sender
            IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, udp_port);
            byte[] receiveBytes;
            try {
                receiveBytes = scanclient.EndReceive(ar, ref RemoteIpEndPoint);
            } catch (ObjectDisposedException) {
                return;
            }
            // Convert data to ASCII
            string receiveString = Encoding.ASCII.GetString(receiveBytes);
            // Only messages whose "fallen" field is "LOBBY" are queued; others are dropped but
            // scanning continues.
            if (GameBroadcast.IsFromLobby("fallen", receiveString)) {
                GameBroadcast lobby = new GameBroadcast(RemoteIpEndPoint.Address.ToString(), receiveString);

                lock (lobbies) {
                    lobbies.Add(lobby);
                }
            }
            scan();
        }

        void scan() {
            scanclient.BeginReceive(new AsyncCallback(Receive), this);
        }

        /******** BROADCAST ********/
        string broadcast_message {
            get{
                bool isLittleEndian = System.BitConverter.IsLittleEndian;
                string endian = (isLittleEndian) ? "little" : "big";
                JSONNode node = JSON.Parse("{}");
                node["app"] = NetworkService.AppName;
                node["id"] = NetworkService.AppGUID;
                node["endian"] = endian;
                // Marks the message as a lobby announcement in the field BroadcastService fills
                // with a robot number.
                node[NetworkService.RobotLabel] = "LOBBY";
                node["game"] = game_name;
                node["player"] = player_name;
                return node.ToString();
            }
        }

        void fire() {
            UdpClient udpclient = new UdpClient();
            udpclient.EnableBroadcast = true;
            string ip_address = NetworkService.IPAddress;
            string[] parts = ip_address.Split('.');
            string subnet_broadcast = parts[0] + "." + parts[1] + "." + parts[2] + ".255";
            IPAddress send_to_address = IPAddress.Parse(subnet_broadcast);
            Debug.Log("fire BCAST LOBBY = " + subnet_broadcast + " for " + game_name + " - " + player_name);
            IPEndPoint sendEndPoint = new IPEndPoint(send_to_address, udp_port);
            byte[] bytes = Encoding.ASCII.GetBytes(broadcast_message);
            udpclient.Send(bytes, bytes.Length, sendEndPoint);
            udpclient.Close();
        }
    }
}
