/*
 * Announces this app on the local subnet by UDP broadcast, once per registered robot number. After
 * init stores the instance and on sets it active, Update fires every two seconds of real time.
 * Each message is JSON with the app name, GUID, byte order and robot number, sent to the x.y.z.255
 * address derived from NetworkService.IPAddress on NetworkService.BroadcastPort. off stops the
 * cycle without clearing the robot list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using SimpleJSON;

namespace ZalleRia {
    public class BroadcastService : MonoBehaviour {
        private static BroadcastService instance = null;
        bool active = false;
        float timer = 0f;
        float delay = 2.0f;
        List<string> robot_numbers = new List<string>();

        void Awake() {
        }

        public BroadcastService Instance() {
            return instance;
        }

        public void init(){
            instance = this;
        }

        // Update is called once per frame
        void Update() {
            if (active) {
                if (Time.realtimeSinceStartup - timer > delay) {
                    fire();
                    timer = Time.realtimeSinceStartup;
                }
            }
        }

        /// <summary>
        /// Reads through the static instance, so init must have run first.
        /// </summary>
        public static bool Active {
            get { return instance.active; }
        }

        public void clear() {
            this.robot_numbers.Clear();
        }

        /// <summary>
        /// A number already in the list is ignored, so each robot is announced once per cycle.
        /// </summary>
        public void add(string robot_num) {
            for (int i = 0; i < this.robot_numbers.Count; i++) {
                if (robot_num == this.robot_numbers[i]) {
                    return;
                }
            }
            this.robot_numbers.Add(robot_num);
        }

        public void on() {
            Debug.Log("BroadcastService ON");
            this.active = true;
            // Resetting to zero makes the next Update fire as soon as real time since startup
            // exceeds the delay.
            this.timer = 0f;
        }

        public void off() {
            Debug.Log("BroadcastService OFF");
            this.active = false;
        }

        string b_message(string robot_number) {
            bool isLittleEndian = System.BitConverter.IsLittleEndian;
            string endian = (isLittleEndian) ? "little" : "big";
            JSONNode node = JSON.Parse("{}");
            node["app"] = NetworkService.AppName;
            node["id"] = NetworkService.AppGUID;
            node["endian"] = endian;
            node[NetworkService.RobotLabel] = robot_number;
            return node.ToString();
        }

        void fire() {
            for (int i = 0; i < this.robot_numbers.Count; i++) {
                _fire(b_message(this.robot_numbers[i]), this.robot_numbers[i]);
            }
        }

        void _fire(string broadcast_message, string robot_number) {
            UdpClient udpclient = new UdpClient();
            string ip_address = NetworkService.IPAddress;
            string[] parts = ip_address.Split('.');
            string subnet_broadcast = parts[0] + "." + parts[1] + "." + parts[2] + ".255";
            IPAddress send_to_address = IPAddress.Parse(subnet_broadcast);
            Debug.Log("fire BCAST  = " + subnet_broadcast + " for " + robot_number);
            // A first octet of 0 only logs "Bad address" and sends nothing.
            if (parts[0] == "0") {
                Debug.Log("Bad address");
            } else {
                udpclient.EnableBroadcast = true;
                IPEndPoint sendEndPoint = new IPEndPoint(send_to_address, NetworkService.BroadcastPort);
                // The JSON text goes out as ASCII bytes.
                byte[] bytes = Encoding.ASCII.GetBytes(broadcast_message);
                udpclient.Send(bytes, bytes.Length, sendEndPoint);
                udpclient.Close();
            }
        }
    }
}
