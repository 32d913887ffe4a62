using UnityEngine;

/// <summary>
/// Plain data holder. Callers keep count, last_index and data consistent.
/// </summary>
public class H264Frame
{
    public int   count;          // expected # of blocks - may be more or less if the block was fragmented...
    public int   last_index;     // index of the last block added...
    public int   id;             // the frame id or the first block we saw...
    public byte[] data;

    public H264Frame()
    {
    }
}
