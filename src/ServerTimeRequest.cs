/*
 * Empty packet, command 1 sub 1, asking for the server time.
 */
using UnityEngine;
using ZalleRia;

public class ServerTimeRequest : NetworkPackage {
    public ServerTimeRequest() : base(1, 1) {

    }
}
