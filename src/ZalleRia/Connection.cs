/*
 * Owns one TCP socket and turns its byte stream into whole messages each frame. While CONNECTED,
 * LateUpdate reads a 4-byte length header, waits until the rest of that message is available,
 * reads it into a shared buffer and hands the buffer to ClientService or ServerService according
 * to use_client_service. A dropped socket or a bad length returns the state to IDLE and tells that
 * same service to close.
 */
using UnityEngine;
using System.Net.Sockets;
using System;

using ZalleRia;

namespace ZalleRia {
    public class Connection : MonoBehaviour {
        public enum State {
            IDLE,
            CONNECTED,
            READING,
            READY,
            WRITING
        }

        public Socket s;
        public volatile State state;
        static volatile int has_read = 1;
        /// <summary>
        /// Holds one whole message, header included; 16420 is also the largest length accepted.
        /// </summary>
        byte[] socket_buffer = new byte[16420];
        /// <summary>
        /// Length of the message in progress; nonzero means the header is read and the body is
        /// still awaited, possibly across frames.
        /// </summary>
        int current_read_size = 0;
        public string id = string.Empty;
        string player_name = string.Empty;
        string player_ip = string.Empty;
        bool _app = false;
        bool _identified = false;
        public bool use_client_service = false;

        // Use this for initialization
        void Start() {
        }

        void OnDestroy() {
        }

        // Update is called once per frame
        void LateUpdate() {
            if (state == State.CONNECTED) {
                if (s == null || !s.Connected) {
                    state = State.IDLE;
                    if (this.use_client_service) {
                        ClientService.Close();
                    } else {
                        ServerService.Close(this.id);
                    }
                    return;
                }
                // At most six messages are handled per frame; the rest wait for later frames.
                for (int i = 0; i < 6; i++) {
                    if (s == null || !s.Connected) {
                        break;
                    }
                    if (this.current_read_size == 0 && s.Available > 4) {
                        s.Receive(socket_buffer, 4, SocketFlags.None);
                        // The length counts its own 4 header bytes, so a value of 10 means 6 body
                        // bytes follow; BitConverter reads it in this host's byte order.
                        this.current_read_size = (int)BitConverter.ToUInt32(socket_buffer, 0);
                        // Lengths below the header size or above the buffer close the connection,
                        // since the stream can no longer be split into messages.
                        if (this.current_read_size < 4 || this.current_read_size > socket_buffer.Length) {
                            Debug.Log("ERROR invalid command size " + this.current_read_size);
                            this.current_read_size = 0;
                            Close();
                            if (this.use_client_service) {
                                ClientService.Close();
                            } else {
                                ServerService.Close(this.id);
                            }
                            return;
                        }
                    }

                    // Proceeds only when the whole body has arrived; otherwise the loop stops and
                    // the header stays pending for a later frame.
                    if (current_read_size > 0 && s.Available >= (current_read_size - 4)) {
                        int bytes_read = 0;
                        int starting_index = 4;
                        int remaining_size = this.current_read_size - 4;
                        int remaining_to_read_size = remaining_size;

                        // make sure we have get all of the command
                        while (true) {
                            bytes_read = s.Receive(socket_buffer, starting_index, remaining_to_read_size, SocketFlags.None);
                            if (bytes_read < remaining_to_read_size) {
                                starting_index += bytes_read;
                                remaining_to_read_size -= bytes_read;
                            } else {
                                break;
                            }
                        }
                        this.current_read_size = 0;

                        // The dispatched buffer starts with the 4-byte length and is overwritten
                        // by the next message, so handlers must use its contents during the call.
                        if (this.use_client_service) {
                            ClientService.Dispatch(socket_buffer);
                        } else {
                            ServerService.Dispatch(socket_buffer, this.id);
                        }

                        
                    } else {
                        break;
                    }
                }
            }
        }

        void extractIdentity(byte[] b) {
            id = IdentityPackage.ID(b);
            player_name = IdentityPackage.Name(b);
            if (id == "app") {
                _app = true;
            }

            set_go_title();
            _identified = true;
        }

        public bool App {
            get { return _app; }
            set { _app = value; }
        }

        public string PlayerName {
            get { return player_name; }
            set {
                player_name = value;
                set_go_title();
            }
        }

        public string PlayerIP {
            get { return player_ip; }
            set {
                player_ip = value;
                set_go_title();
            }
        }

        void set_go_title() {
            // Names the GameObject "name id ip"; called when the name or IP is set or an identity
            // is extracted.
            gameObject.name = player_name + " " + id + " " + player_ip;
        }

        public void Send(byte[] bytes) {
            s.Send(bytes);
        }

        /// <summary>
        /// Completion handler for an asynchronous send that passed this Connection as its state; a
        /// result under one byte is logged.
        /// </summary>
        static void SendCallback(IAsyncResult ar) {
            Connection c = (Connection)ar.AsyncState;
            int bytes = c.s.EndSend(ar);
            if (bytes < 1) {
                Debug.Log("ERROR c.s.EndSend(ar)");
            }
        }

        /******** Close ********/
        public void Close() {
            // Only a connected socket is shut down, but the reference is dropped and the state
            // returns to IDLE in every case.
            if (s != null) {
                if (s.Connected) {
                    s.Shutdown(SocketShutdown.Both);
                    s.Close();
                }
                s = null;
            }
            state = State.IDLE;
        }


        /*********** DebugString ***********/
        public string DebugString() {
            string str = string.Empty;
            if (s != null && s.Connected) {
                string debug = str;
                str = debug + "Bytes available = " + s.Available + "\n";
            } else {
                str = "Not Connected\n";
            }
            return str;
        }
    }
}
