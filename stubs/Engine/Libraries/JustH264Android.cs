// Stand-in for the JustH264Android video decoder plug-in. It doesn't decode: each frame pushed is
// handed back once by GetNextFrame, copied into the caller's buffer as far as it fits.
using System;
using System.Collections.Generic;

public class JustH264Android
{
    readonly Queue<byte[]> m_Frames = new Queue<byte[]>();

    public int framesPushed { get; private set; }

    public bool PushData(byte[] frame)
    {
        m_Frames.Enqueue(frame);
        framesPushed++;
        return true;
    }

    public bool GetNextFrame(byte[] buffer)
    {
        if (m_Frames.Count == 0) return false;
        byte[] frame = m_Frames.Dequeue();
        Array.Copy(frame, buffer, Math.Min(frame.Length, buffer.Length));
        return true;
    }
}
