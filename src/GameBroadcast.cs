/*
 * Holds one lobby announcement: the sender's IP plus the app, id, endian, game and player fields
 * parsed from its JSON, and checks whether a JSON message is a lobby broadcast.
 */
using UnityEngine;
using SimpleJSON;

public class GameBroadcast {
    public string ip = string.Empty;
    public string app = string.Empty;
    public string id = string.Empty;
    public string endian = string.Empty;
    public string game = string.Empty;
    public string player = string.Empty;

    public GameBroadcast(string ip_, string json) {
        JSONNode node = JSON.Parse(json);
        ip = ip_;
        this.app = (string)node["app"];
        this.id = (string)node["id"];
        this.endian = (string)node["endian"];
        this.game = (string)node["game"];
        this.player = (string)node["player"];
    }

    public void print() {
        Debug.Log(ip + " " + app + " " + id + " " + endian + " " + game + " | "+ player);
    }

    /// <summary>
    /// Returns true only when the value under the given key is exactly "LOBBY"; any other value,
    /// including a missing one, gives false.
    /// </summary>
    public static bool IsFromLobby(string key, string json) {
        JSONNode node = JSON.Parse(json);
        string v = (string)node[key];
        if (v == "LOBBY") {
            return true;
        } else {
            return false;
        }
    }
}
