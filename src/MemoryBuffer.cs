/*
 * Hands out byte arrays cached by exact length, so asking twice for one size returns the very same
 * array, not a new one. MemoryUtil sends every request through one static MemoryBuffers, which
 * keeps lengths below 64 in a table indexed by length and larger lengths in a list searched
 * linearly. A caller must be done with an array before asking for that length again, since the
 * next request reuses the same storage.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemoryBuffer {
	public int iLen;
	public byte[] buf;	
}

public class MemoryBuffers	{
		private List<MemoryBuffer> listBuffers = new List<MemoryBuffer> ();
		private List<MemoryBuffer> listBuffersSmall = new List<MemoryBuffer> ();

		public MemoryBuffer get (int iSize) {
				if (iSize < 64) return getSmall (iSize);
				
				// Look for a buffer of this size
				for (int i = 0; i < listBuffers.Count; i++) {
						if (listBuffers [i].iLen == iSize) {
								return listBuffers [i];
						}
				}
				// Didn't find one so make it
				MemoryBuffer buffer = new MemoryBuffer ();
				buffer.iLen = iSize;
				buffer.buf = new byte[iSize];
				listBuffers.Add (buffer);
				return buffer;
		}

		private MemoryBuffer getSmall (int iSize) {
				if (listBuffersSmall.Count == 0) {
						for (int i = 0; i < 64; i++) {
								MemoryBuffer buffer = new MemoryBuffer ();
								buffer.iLen = i;
								buffer.buf = new byte[i];
								listBuffersSmall.Add (buffer);
						}
				}
				// The table is filled on first use with lengths 0 to 63, so the size is also the
				// index; a negative size throws.
				return listBuffersSmall [iSize];
		}
}

public static class MemoryUtil {
		public static MemoryBuffers buffers = new MemoryBuffers ();

		public static byte[] getByteBuffer (int iSize) {
				MemoryBuffer buffer = buffers.get (iSize);
				return buffer.buf;
		}
		
		public static byte[] getAsciiBytes (string str) {
				byte[] buf = getByteBuffer (str.Length);
				int iRequired = System.Text.Encoding.ASCII.GetBytes (str, 0, str.Length, buf, 0);
				return buf;
		}

		// bitConvert gives host byte order, as the other commands sent to the robot use.
		public static byte[] bitConvert (System.UInt16 value) {
				return System.BitConverter.GetBytes (value);
		}

		public static byte[] bitConvert (System.UInt32 value) {
				return System.BitConverter.GetBytes (value);
		}
}
