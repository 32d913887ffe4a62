/*
 * Tracks one firmware module's versions on the robot, in local storage and in the cloud. It
 * downloads the cloud file and sends the local file to the robot in blocks. Download fetches the
 * file through the DownloadMeter and, on success, records it as downloaded. Upload reads that
 * file, hashes it with MD5, registers receivers for three reply ids and sends the first block.
 * Each 512 reply advances to the next block, 513 runs done, which cancels the receivers and
 * reports success, and 514 only records an error text.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using ZalleRia;

public class FirmwareItem {

	/// <summary>
	/// File name prefix; local files are named prefix + version + .bin.
	/// </summary>
	public string prefix = string.Empty;

	/// <summary>
	/// Name of the local file chosen for this module, or empty when none is present.
	/// </summary>
	public string downloaded = string.Empty;

	public string name = string.Empty;

	public string url = string.Empty;

	public int robot_version;
	public int device_version;
	public int cloud_version;

	public DownloadMeter meter;

	byte[] hash;

	byte[] upload_bytes;

	int upload_offset;

	/// <summary>
	/// Largest payload per block, in bytes.
	/// </summary>
	ushort block_max = 4096;

	ushort block_count;
	ushort block_current;
	ushort block_size;

	ushort upload_cmd = 511;

	byte upload_type;

	/// <summary>
	/// One callback field serves whichever of Download or Upload ran last.
	/// </summary>
	System.Action<bool> callback;

	ZalleRia.ServerService.Callback block_ack_callback;
	ZalleRia.ServerService.Callback file_ack_callback;
	ZalleRia.ServerService.Callback error_ack_callback;

	string _debug = string.Empty;

	public FirmwareItem(string prefix_,string name_,DownloadMeter meter_,byte upload_type_)
	{
		prefix = prefix_;
		name = name_;
		meter = meter_;
		upload_type = upload_type_;
	}

	public void Refresh()
	{
				// Reads the version from the file name: m4_12.bin splits on '_' to give 12.bin,
				// then on '.' to give 12.
				if (!string.IsNullOrEmpty(downloaded)) {
						string[] noext = downloaded.Split (new char[]{'_'});
						string[] ver = noext [1].Split (new char[]{ '.' });
						device_version = System.Convert.ToInt32 (ver [0]);
				}
				meter.refresh (this);
	}

	void wait_ack()
	{
		block_ack_callback = ServerService.Receive(512,string.Empty,delegate(ServerService.Callback c) {

			next();
		});

		file_ack_callback = ServerService.Receive(513,string.Empty,delegate(ServerService.Callback c) {
			
			done();
		});

		error_ack_callback = ServerService.Receive(514,string.Empty,delegate(ServerService.Callback c) {
			
			error();
		});
	}

	void upload()
	{
		// The last block takes whatever remains: a 10000-byte file is sent as blocks of 4096, 4096
		// and 1808 bytes.
		block_size = (ushort)(upload_offset + block_max < upload_bytes.Length?block_max:upload_bytes.Length - upload_offset);

		// Packet length is a 20-byte header, plus the block, plus the 16-byte MD5 hash, which
		// gives 4132 for a full block.
		uint upload_cmd_size = (uint)(20 + (uint)block_size + hash.Length);

		byte[] tosend = new byte[upload_cmd_size];

		_debug = "upload size = " + upload_cmd_size + " block_size = " + block_size + " upload_offset = " + upload_offset + "  " + block_current + " of  " + block_count + "   " + Time.realtimeSinceStartup;

		int offset = 0;

		byte[] tmp;

		// Header fields are written with BitConverter, so their byte order follows the host's
		// endianness.
		tmp = System.BitConverter.GetBytes(upload_cmd_size);

		System.Array.Copy(tmp, 0, tosend, offset, tmp.Length);

		offset += 4;

		tmp = System.BitConverter.GetBytes(upload_cmd);

		System.Array.Copy(tmp, 0, tosend, offset, tmp.Length);

		offset += 2;

		tosend[offset] = upload_type;//file type

		offset++;

		tosend[offset] = (byte)device_version;

		offset++;

		tmp = System.BitConverter.GetBytes(block_count);

		System.Array.Copy(tmp, 0, tosend, offset, tmp.Length);

		offset += 2;

		tmp = System.BitConverter.GetBytes(block_current);

		System.Array.Copy(tmp, 0, tosend, offset, tmp.Length);

		offset += 2;

		// block_size is a ushort, so it fills two bytes of this four-byte slot and the other two
		// bytes stay zero.
		tmp = System.BitConverter.GetBytes(block_size);

		System.Array.Copy(tmp, 0, tosend, offset, tmp.Length);

		offset += 4;

		tmp = System.BitConverter.GetBytes(upload_bytes.Length);

		System.Array.Copy(tmp, 0, tosend, offset, tmp.Length);
		
		offset += 4;

		// Every block carries the whole file's hash and total length after the header.
		System.Array.Copy(hash, 0, tosend, offset, hash.Length);

		offset += hash.Length;


		System.Array.Copy(upload_bytes,upload_offset, tosend, offset, block_size);

		ZalleRia.ServerService.SendRaw(string.Empty,tosend);
	}

	public string Debug
	{
		get{ return _debug;}
	}


	void done()
	{
		_debug = "done";

		meter.Progress = 100;
		
		ServerService.Cancel(block_ack_callback);
		block_ack_callback = null;
		
		ServerService.Cancel(file_ack_callback);
		file_ack_callback = null;
		
		ServerService.Cancel(error_ack_callback);
		error_ack_callback = null;
		
		callback(true);
	}

	void error()
	{
		_debug = "error";
	}

	void next()
	{
		// Progress uses the count before incrementing: with three blocks the acks show 0, 33 and
		// 66, and done sets 100.
		meter.Progress = (int)(100.0f * ((float)block_current/(float)block_count));

		block_current++;
		
		// After the last block nothing more is sent, and finishing waits for the 513 reply.
		if(block_current < block_count)
		{
			upload_offset += block_size;
			upload();
		}
	}

	byte[] md5Hash(byte[] bytes)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		
		byte[] hash = md5.ComputeHash(bytes);
		
		return hash;
	}

	public bool NeedsUpdate{
		get{
			return (robot_version < cloud_version);
		}
	}

	public void Upload(System.Action<bool> callback_)
	{
		callback = callback_;

		// Nothing is sent when no file is present or the robot already has that version; the
		// caller still gets false.
		if (string.IsNullOrEmpty(downloaded) || robot_version >= device_version){
			_debug = "no update needed for " + name + " robot = " + robot_version + " device_version = " + device_version;
			callback(false);
			return;
		}

		string path = Application.persistentDataPath + "/" + downloaded;
		
		upload_bytes = File.ReadAllBytes(path);
		
		hash = md5Hash(upload_bytes);
		
		upload_offset = 0;
		block_size = 0;

		// Rounds up: 10000 / 4096 gives 2, and the leftover bytes raise the count to 3.
		block_count = (ushort)(upload_bytes.Length/block_max);
		
		if(block_count * block_max < upload_bytes.Length)
		{
			block_count++;
		}
		
		block_current = 0;
		
		_debug = "Upload " + path + " size  = " + upload_bytes.Length + " hash size = " + hash.Length + " block count = " + block_count;

		meter.Red ();

		meter.Progress = 0;
		
		// The receivers are registered before the first block goes out.
		wait_ack();
		
		upload ();
	}

	public void Download(System.Action<bool> callback_)
	{
		callback = callback_;

		string path = Application.persistentDataPath + "/" + prefix + cloud_version + ".bin";

		// Skips the download when the robot is not behind the cloud, reporting false.
		if (cloud_version <= robot_version) {
			//no update needed
			callback (false);
			return;
		}

		meter.Download (url, path, Color.white, delegate(bool r) {

			if(r)
			{
				// On success, the local file becomes the cloud version; Refresh runs either way,
				// so the meter is redrawn.
				device_version = cloud_version;

				downloaded = prefix + device_version + ".bin";
			}

			Refresh();

			if(callback != null)
			{
				callback(r);
			}
		});
	}
}
