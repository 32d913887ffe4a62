/*
 * Drives a firmware update of a robot over the local server. check asks the robot for its six
 * module versions and records them in cloud. install then sends the module at current_index as a
 * series of raw blocks, sending each block only after the robot acknowledges the previous one,
 * until a file-done or error message advances current_index. State transitions reset the flags and
 * timer that the RobotFirmware decisions poll, and the deploy state saves the profile and loads
 * the next scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ZalleRia;

public class RobotFirmwareAIController : ConnectivityAIStateController 
{
	public CloudFirmwareModules cloud;

	public bool checking;
	public bool got_versions;
	private ServerService.Callback version_callback;

	public bool installing;
	public bool install_complete;

	public int current_index;

	public bool waiting;
	public string path;

	public bool needed;
	public bool done_sent;

	/// <summary>
	/// This only advances timer; decisions compare it against thresholds, and TransitionToState
	/// zeroes it on entering the wait and preparing states.
	/// </summary>
	public override void update() {
		timer += Time.deltaTime;


	}

	public override void StartUpAI(List<UIContainer> containers_) {
		base.StartUpAI(containers_);
		checking = false;
		got_versions = false;
		installing = false;
		install_complete = false;
		current_index = 0;
		waiting = false;
		needed = false;
		done_sent = false;
	}

	override protected void playTransitionSound() {
		audioplayer.Play(0);
	}

	override protected void Done() {
		base.Done ();
	}

	override protected bool create() {

		if (base.create()) {
			current_container.transitionOn();
			return true;
		}
		return false;

	}

	public void install() {


		// The file is read from persistent data as prefix plus version plus .bin, so it must
		// already exist there before install runs.
		path = Application.persistentDataPath + "/" + cloud.modules[current_index].prefix + cloud.modules[current_index].version  + ".bin";

		current_meter = current_container.find("METER");
		current_meter.props.f1 = 0.0f;

		upload_type = (byte)cloud.modules[current_index].type;
		upload_bytes = File.ReadAllBytes(path);
		hash = md5Hash(upload_bytes);
		upload_offset = 0;

		block_size = 0;
		// Ceiling division: for a 10000-byte file, 10000/4096 = 2, and because 2*4096 = 8192 <
		// 10000 the count becomes 3.
		block_count = (ushort)(upload_bytes.Length / block_max);
		if (block_count * block_max < upload_bytes.Length) {
			block_count++;
		}
		block_current = 0;

		string msg = "Upload " + path + " size  = " + upload_bytes.Length + " hash size = " + hash.Length + " block count = " + block_count;
		Debug.Log(msg);
		// The acknowledgement handlers are registered before the first block is sent, so they are
		// in place when the robot replies.
		wait_ack();

		upload();



		installing = true;
	}

	public void check() {
		cloud.cleaRobotVersions();
		// The handler is registered before RequestVersion is sent and cancels itself, so only the
		// first version reply is recorded; got_versions then lets the wait-for-version decision
		// pass.
		version_callback = ServerService.Receive(510, string.Empty, (cb) => {

			Debug.Log("GOT version");

			// The six version bytes start at index 6 of the received buffer, one byte per module
			// in the order wifi, m4, motor, keyword, audio, action.
			int offset = 6;

			int wifi_version = cb.buffer[offset];
			int m4_version = cb.buffer[offset + 1];
			int motor_version = cb.buffer[offset + 2];
			int keyword_version = cb.buffer[offset + 3];
			int audio_version = cb.buffer[offset + 4];
			int action_version = cb.buffer[offset + 5];

			cloud.moduleByName("wifi").robot_version = wifi_version;
			cloud.moduleByName("m4").robot_version = m4_version;
			cloud.moduleByName("motor").robot_version = motor_version;
			cloud.moduleByName("keyword").robot_version = keyword_version;
			cloud.moduleByName("audio").robot_version = audio_version;
			cloud.moduleByName("action").robot_version = action_version;


			ServerService.Cancel(version_callback);
			version_callback = null;
			got_versions = true;
			cloud.print();


		});

		RobotDeviceCommand.RequestVersion();

	}

	private ZalleRia.CoreUIBase current_meter;
    private ushort block_max = 4096;

	private ushort upload_cmd = 0x01FF;
	private int upload_offset;
	private ushort block_count;
	private ushort block_current;
	private ushort block_size;
	private byte[] hash;
	private byte[] upload_bytes;
	private byte upload_type; 



	private ServerService.Callback block_ack_callback;
	private ServerService.Callback file_ack_callback;
	private ServerService.Callback error_ack_callback;

	/// <summary>
	/// 512 acknowledges a block and sends the next one, 513 ends the file, and 514 logs and then
	/// takes the same path as 513.
	/// </summary>
	private void wait_ack() {
		block_ack_callback = ServerService.Receive(512,string.Empty,(cb) =>{
			block_next();
		});
			
		file_ack_callback = ServerService.Receive(513,string.Empty,(cb) =>{
			file_done();
		});

		error_ack_callback = ServerService.Receive(514,string.Empty,(cb) =>{
			error();
		});


	}



	private void upload() {



		//pack(uint length, udplocalserver::Command, uint8_t load_type, uint8_t robot_version, uint16_t block_count, uint16_t block_current, uint32_t block_size, uint32_t total_size, uint8_t md5[16])
		
		block_size = (ushort) ((upload_offset + block_max < upload_bytes.Length) ? block_max : (upload_bytes.Length - upload_offset));
		// Full blocks use block_max and the last block takes the remainder; offset 8192 of a
		// 10000-byte file gives 1808 bytes. The header is twenty bytes: 4 size, 2 command, 1 type,
		// 1 version, 2 count, 2 current, 4 block size and 4 total size. Adding the data and the
		// 16-byte MD5 hash, that block makes a 1844-byte packet.
		uint packet_size = (uint)(20 + block_size + hash.Length);
		byte[] bytes = new byte[packet_size];



		string msg = "upload size = " +packet_size + " block_size = " + block_size + " upload_offset = " + upload_offset  + "  " + block_current + " of  " + block_count + "   " + Time.realtimeSinceStartup;

		Debug.Log(msg);

		int start = 0;

		// Add Size
		byte[] bytes_ = System.BitConverter.GetBytes(packet_size);
		System.Array.Copy(bytes_, 0, bytes, start, bytes_.Length);
		start += 4;

		// Add COMMAND
		bytes_ = System.BitConverter.GetBytes(upload_cmd);
		System.Array.Copy(bytes_, 0, bytes, start, bytes_.Length);
		start += 2;

		//type
		bytes[start] = upload_type;
		start++;

		//robot_version
		bytes[start] = (byte)(cloud.modules[current_index].version);
		start++;

		// block_count
		bytes_ = System.BitConverter.GetBytes(block_count);
		System.Array.Copy(bytes_, 0, bytes, start, bytes_.Length);
		start += 2;


		// block_current
		bytes_ = System.BitConverter.GetBytes(block_current);
		System.Array.Copy(bytes_, 0, bytes, start, bytes_.Length);
		start += 2;


		// block_size
		bytes_ = System.BitConverter.GetBytes(block_size);
		System.Array.Copy(bytes_, 0, bytes, start, bytes_.Length);
		start += 4;

		// upload_bytes.Length
		bytes_ = System.BitConverter.GetBytes(upload_bytes.Length);
		System.Array.Copy(bytes_, 0, bytes, start, bytes_.Length);
		start += 4;




		// md5 hash
		System.Array.Copy(hash, 0, bytes, start, hash.Length);
		start += hash.Length;


		// actual data
		System.Array.Copy(upload_bytes, upload_offset, bytes, start, block_size);

		// Every block carries the whole-file hash and total size along with its own slice of data.
		ServerService.SendRaw(string.Empty, bytes);

	}

	private void block_next() {

		// Progress uses the count before it is incremented, so with three blocks the acks show 0,
		// 1/3 and 2/3; file_done then sets it to 1.
		current_meter.props.f1 =(float)block_current / (float)block_count;
		block_current++;

		// After the last block nothing more is sent, and completion waits for the 513 message.
		if (block_current < block_count) {
			
			// block_size still holds the size of the block just acknowledged, which is block_max
			// for every block except the last.
			upload_offset += block_size;
            upload();
		}
	}

	private void file_done() {
		current_meter.props.f1 = 1.0f;
		clearCallbacks();

		// The install-completed and all-completed decisions read install_complete and the
		// incremented index; aiActive is switched back on here.
		install_complete = true;
		current_index++;
		waiting = false;
		aiActive = true;

	}

	private void clearCallbacks() {
		ServerService.Cancel(block_ack_callback);
		block_ack_callback = null;

		ServerService.Cancel(file_ack_callback);
		file_ack_callback = null;

		ServerService.Cancel(error_ack_callback);
		error_ack_callback = null;



	}
	private void error() {
		Debug.Log("error");
		file_done();
	}

	private byte[] md5Hash(byte[] bytes) {

		System.Security.Cryptography.MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] bs = x.ComputeHash(bytes);

		return bs;




	}


	private void loadscene() {
		SceneManager.LoadScene("consolefound");
	}

	private void save() {




		CloudService.ResetOnlineCheck();
		ProfileService.Save();

		Invoke("loadscene", 1.00f);



	}

	private void closeServer() {

		ServerService.Close(string.Empty);

	}

	public void sendDone() {


                //pack(uint length, udplocalserver::Command, robot_version)
		uint length = 4 + 2 + 1 ;

                // The done packet is seven bytes: a 4-byte length of 7, the 2-byte command 519 and
                // a single zero byte.
                ushort cmd = 519;
                byte[] data = new byte[length];

                int start = 0;

                // Add Size
                byte[] bytes = System.BitConverter.GetBytes((uint)length);
                System.Array.Copy(bytes, 0, data, start, bytes.Length);
                start += 4;

                // Add COMMAND
                bytes = System.BitConverter.GetBytes((ushort)cmd);
                System.Array.Copy(bytes, 0, data, start, bytes.Length);
                start += 2;

                //type
                data[start] = 0;
                start++;

		ServerService.SendRaw(string.Empty, data);
		done_sent = true;

		// The server is closed two seconds after the done packet is sent.
		Invoke("closeServer", 2.00f);
	}

	override public void TransitionToState(AI_State nextState) {

		if (nextState != remainState) {
			if (nextState is AIConnectivityState) {
				currentState = nextState;

				// create runs before the per-state branches, so the new container exists when
				// COUNTDOWN or METER is looked up in it.
				create();

				if (currentState.name == "RobotFirmwareDeployWaitState") {
					timer = 0.0f;
				}
				else if (currentState.name == "RobotFirmwareDeployState") {
					// Stops the state machine and starts the countdown element; save then
					// schedules the consolefound scene to load one second later.
					aiActive = false;
					ZalleRia.CoreUIBase cd = current_container.find("COUNTDOWN");
					cd.fire();

					save();

				}
				else if (currentState.name == "RobotFirmwarePreparingState") {
					timer = 0.0f;
				}
				else if (currentState.name == "RobotFirmwareNeedState") {
					needed = false;
				}
				else if (currentState.name == "RobotFirmwareGotoRobotOptionsState") {

					Next = "SearchRobotWifi";
					Done();
				}
				else if (currentState.name == "RobotFirmwareInstallState") {
					// Both upload flags are cleared on each entry, so the completed decision waits
					// for this module's file_done; setMeterText labels the meter for the module at
					// current_index.
					installing = false;
					install_complete = false;
					setMeterText();
				}
				else if (currentState.name == "RobotFirmwareFinalize1State") {
					done_sent = false;
				}


			}
			else {
				Debug.LogError ("RobotFirmwareAIController state ! AIConnectivityState");
			}
		}
	}

	private void setMeterText() {





		ZalleRia.CoreUIBase ui = current_container.find("METER");
		ui.props.key = cloud.modules[current_index].install_loc_key;
		ui.props.key3 = "V" + cloud.modules[current_index].version;

		ui.replace();		
	}


}
