/*
 * Debug helpers that log the network service's IP address and ask the robot for its version data
 * over the client service.
 */
using UnityEngine;
using ZalleRia;
using DeadMosquito.AndroidGoodies;
public class ConnectivityTest_Scene : MonoBehaviour {

    void Start() 
    {
         
    }

    void Update() 
    {
    }

    public void connect()
    {
        string ipaddress = NetworkService.IPAddress;
        Debug.Log(ipaddress);
    
    }

    public void version()
    {
        uint size = 7;
        ushort head = 510;
        byte port = 0;

        // Layout: a four-byte length (7, the whole buffer), a two-byte header value and one port
        // byte, each written by BitConverter in the machine's byte order.
        byte[] build = new byte[size];

        int index = 0;
      
        byte[] a = System.BitConverter.GetBytes(size);
        System.Array.Copy(a, 0, build, index, a.Length);
        index += sizeof(uint);

        byte[] b = System.BitConverter.GetBytes(head);
        System.Array.Copy(b, 0, build, index, b.Length);
        index += sizeof(ushort);

        build[index] = port;
        index += sizeof(byte);

        ClientService.SendRaw(build, (byte[] raw) =>
        {
            // Reads the single bytes at offsets 6 to 11 of the reply into the six labelled parts
            // of the logged version string.
            int version_num = raw[6];
            int version_denom = raw[7];
            int version_rev = raw[8];
            int version_build = raw[9];
            int policy = raw[10];
            int policy_special = raw[11];

            string version = string.Format("wifi:{0} m4:{1} motor:{2} keyword:{3} audio:{4} action{5}", version_num, version_denom, version_rev, version_build, policy, policy_special);
            Debug.Log(version);

        }, false);

    }


}
