/*
 * Packet (command 1, sub 2) carrying the sender's Time.time; parse reads that float at offset 3.
 */
using UnityEngine;
using System;
using ZalleRia;

public class ServerTime : NetworkPackage {
    public ServerTime() : base(1, 2) {
        addFloat(Time.time);
    }

    public static float parse(byte[] buffer) {
        return BitConverter.ToSingle(buffer, 3);
    }
}
