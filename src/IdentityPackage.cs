/*
 * Builds and reads the identity packet (command 1, sub 3): an id string then a name string, each
 * stored with a length byte.
 */
using UnityEngine;
using ZalleRia;

public class IdentityPackage : NetworkPackage {
    public IdentityPackage(string id, string name) : base(1,3) {
        addString(id);
        addString(name);
    }

    public static string Name(byte[] b) {
        int id_size = (int)b[3];
        // b[3] counts the id's characters plus its null, so an id "ab" gives 3 and the name's
        // length byte sits at 3 + 3 + 1 = 7.
        int index = 3 + id_size + 1; // 1 skip for size byte
        return StringAtIndex(index, b);
    }

    public static string  ID(byte[] b) {
        return StringAtIndex(3, b);
    }
}
