/*
 * Builds command packets for the robot and hands them to ZalleRia.ServerService. One persistent
 * instance, kept by Awake, backs static entry points, and each entry point forwards to a private
 * method. Most of these methods lay out a small byte payload and pass it with a numeric command
 * code to send, which calls SendBinary. The video stream toggle and the version request instead
 * build a whole frame themselves, made of a 4-byte length, a 2-byte command and a 1-byte argument,
 * and call SendRaw. Multi-byte numbers are written with BitConverter, so they follow the
 * platform's byte order.
 */
using UnityEngine;
public class RobotDeviceCommand : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake and read by every static method, so calling them before any
    /// RobotDeviceCommand has awoken dereferences null, except in Gaze and Stream, which check
    /// first.
    /// </summary>
    private static RobotDeviceCommand instance = null;

    public enum KeywordLanguage
    {
        /// <summary>
        /// CurrentLang picks one of these values, and training writes that language's two letters
        /// into its payload.
        /// </summary>
        EN=0,UK,CN,JP
    }

    public enum WalkingDirection
    {
        /// <summary>
        /// The member's position is the byte walk sends: FORWARD is 0, BACKWARD 1, LEFT 2 and RIGHT
        /// 3, so reordering changes what the robot receives.
        /// </summary>
        FORWARD,BACKWARD,LEFT,RIGHT
    }

    /// <summary>
    /// The first instance becomes the shared one and survives scene loads; any later copy destroys
    /// its whole GameObject, including every other component on that object.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static void SendAPMode()
    {
        instance.sendAPMode();
    }

    void sendAPMode()
    {
        // The payload is four zero bytes under code 503, the same code savedNetworks sends with a
        // single byte set to 1.
        int nb = 1 * 2 + 2;
        byte[] packet = new byte[nb];
        send(503, packet);
    }

    public static void SendMotor(byte motor_id, byte position, ushort duration)
    {
        instance.sendMotor(motor_id, position, duration);
    }

    /// <summary>
    /// Payload is motor id, target position, then the two duration bytes; pos reaches 2 before the
    /// copy, so the duration lands at offsets 2 and 3.
    /// </summary>
    void sendMotor(byte motor_id, byte position, ushort duration)
    {
        int pos = 0;
        int nb = 4;
        byte[] packet = new byte[nb];
        packet[0] = motor_id;
        pos++;
        packet[1] = position;
        pos++;
        byte[] dur = System.BitConverter.GetBytes(duration);
        System.Array.Copy(dur, 0, packet, pos, dur.Length);
        send(1020, packet);
    }

    public static void Turn(byte direction)
    {
        instance.turn(direction);
    }

    void turn(byte direction)       //0=left,1=right
    {
        int nb = 1 * 1;
        byte[] packet = new byte[nb];

        packet[0] = direction;
        send(1062, packet);
    }

    public static void Send(ushort cmd, byte[] b)
    {
        instance.send(cmd, b);
    }

    /// <summary>
    /// Every payload-style command ends here, and the command code and bytes go to SendBinary
    /// unchanged.
    /// </summary>
    void send(ushort cmd, byte[] b)
    {
        ZalleRia.ServerService.SendBinary(string.Empty, cmd, b);
    }
    public static void VideoStreamOn()
    {
        instance.videostream(1);
    }

    public static void VideoStreamOff()
    {
        instance.videostream(0);
    }

    /// <summary>
    /// Frame for on=1: bytes 0-3 hold the length 7, bytes 4-5 the code 88 and byte 6 the flag, so
    /// 4+2+1 fills the seven bytes exactly. _streaming is set without waiting for any reply, so it
    /// records the last request.
    /// </summary>
    void videostream(byte on)
    {
        uint len0 = 7;
        ushort cmd0 = 88;
        byte[] packet = new byte[len0];
        int pos = 0;
        byte[] ct = System.BitConverter.GetBytes(len0);
        System.Array.Copy(ct, 0, packet, pos, ct.Length);
        pos += ct.Length;
        ct = System.BitConverter.GetBytes(cmd0);
        System.Array.Copy(ct, 0, packet, pos, ct.Length);
        pos += ct.Length;
        packet[pos] = on;
        pos++;
        ZalleRia.ServerService.SendRaw(string.Empty, packet);
        _streaming = on == 1;
    }

    bool _streaming = false;
    /// <summary>
    /// Reading returns the cached flag, while every assignment sends a new frame, even when the
    /// value is unchanged.
    /// </summary>
    public static bool Streaming
    {
        get { return instance._streaming; }
        set
        {
            bool on = value;
            if (on) instance.videostream(1);
            else instance.videostream(0);
        }
    }

    /// <summary>
    /// Does nothing when no instance exists; the duration defaults to 500 ms.
    /// </summary>
    public static void Gaze(byte LR, byte UD, ushort duration = 500/* ms */)
    {
        if (instance != null)
        {
            instance.gaze(LR, UD, duration);
        }
    }

    /// <summary>
    /// Same four-byte layout as sendMotor: the horizontal byte, the vertical byte, then the
    /// duration at offsets 2 and 3.
    /// </summary>
    public void gaze(byte LR, byte UD, ushort duration)
    {
        int sz = 4;
        byte[] b = new byte[sz];
        b[0] = LR;
        b[1] = UD;
        byte[] d = System.BitConverter.GetBytes(duration);
        System.Array.Copy(d, 0, b, 2, d.Length);

        send(3000, b);
    }

    /// <summary>
    /// Logs a warning and returns when no instance exists, which matters because Tactical_Scene
    /// calls it from OnDestroy.
    /// </summary>
    public static void Stream(bool on_)
    {
        if (instance == null)
        {
            Debug.LogWarning("Stream null instance!");
            return;
        }
        instance.stream(on_);
    }

    void stream(bool on_)
    {
        if (on_)
        {
            videostream(1);
        }
        else
        {
            videostream(0);
        }
    }

    public static void Speak(string name_, bool no_head_movement = false)
    {
        instance.speak(name_, no_head_movement);
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so idx runs from 0 to Length-1; an empty
    /// array leaves idx at 0 and the index access throws.
    /// </summary>
    public static void SpeakRandom(string[] names_, bool no_head_movement = false)
    {
        int len = names_.Length;
        int idx = UnityEngine.Random.Range(0, len);
        instance.speak(names_[idx], no_head_movement);
    }

    /// <summary>
    /// Payload is a length byte, the ASCII name, then a zero terminator, so "hi" gives
    /// [2,'h','i',0]. ASCII encoding yields one byte per character, so the copy fits the allocated
    /// space.
    /// </summary>
    void speak(string name_, bool no_head_movement)
    {
        int nb = name_.Length + 2;
        byte[] b = new byte[nb];
        b[0] = (byte)name_.Length;
        byte[] n = System.Text.Encoding.ASCII.GetBytes(name_);
        System.Array.Copy(n, 0, b, 1, n.Length);
        b[nb - 1] = 0;
        Debug.Log("speaking " + name_ + " no_head = " + no_head_movement);
        send(1040, b);
    }

    public static void PlayAction(string filename)
    {
        instance.playAction(filename);
    }

    /// <summary>
    /// Here the length byte also counts the terminator: "wave" makes nb 6 and b[0] 5, with the
    /// letters at 1-4 and the 0 at 5.
    /// </summary>
    void playAction(string filename)
    {
        int pos = 0;
        int nb = filename.Length + 2;
        byte[] b = new byte[nb];
        b[pos] = (byte)(nb - 1);
        pos++;
        byte[] n = System.Text.Encoding.ASCII.GetBytes(filename);
        System.Array.Copy(n, 0, b, pos, n.Length);
        pos += n.Length;
        b[nb - 1] = 0;
        send(3003, b);
    }

    public static void PlayCustomAction(ActionService.CustomActionItem cai)
    {
        instance.playCustomAction(cai);
    }

    /// <summary>
    /// Two length-prefixed, zero-terminated strings, action key first: action "a1" with audio "hi"
    /// gives nb 8 and [2,'a','1',0,2,'h','i',0]. Unlike playAction, these length bytes exclude the
    /// terminator.
    /// </summary>
    void playCustomAction(ActionService.CustomActionItem cai)
    {
        Debug.Log("CUSTOM 3001 for " + cai.audio_key + " " + cai.action.key);
        int pos = 0;
        int nb = cai.audio_key.Length + 2 + cai.action.key.Length + 2;
        byte[] b = new byte[nb];
        b[pos] = (byte)(cai.action.key.Length);
        pos++;
        byte[] n = System.Text.Encoding.ASCII.GetBytes(cai.action.key);
        System.Array.Copy(n, 0, b, pos, n.Length);
        pos += n.Length;
        b[pos] = 0;
        pos++;
        b[pos] = (byte)(cai.audio_key.Length);
        n = System.Text.Encoding.ASCII.GetBytes(cai.audio_key);
        pos++;
        System.Array.Copy(n, 0, b, pos, n.Length);
        pos += n.Length;
        b[pos] = 0;
        send(3001, b);
    }

    public static void Walk(WalkingDirection direction, byte steps, bool ResetHead = false, string optional_action = null)
    {
        instance.walk(direction, steps, optional_action);
    }

    /// <summary>
    /// Payload is the WalkingDirection index followed by the step count.
    /// </summary>
    void walk(WalkingDirection direction, byte steps, string optional_action)
    {
        Debug.Log("Walk " + direction + " " + steps + " steps");
        int nb = 1 + 1;
        byte[] b = new byte[nb];
        b[0] = (byte)direction;
        b[1] = steps;
        send(1060, b);
    }

    public static void FactoryReset()
    {
        instance.factoryReset();
    }

    /// <summary>
    /// A single byte 1 under code 100; resetGyro, requestSensor and stopPatrol send the same
    /// one-byte form with their own codes.
    /// </summary>
    void factoryReset()
    {
        int nb = 1 * 1;
        byte[] b = new byte[nb];
        b[0] = 1;
        send(100, b);
    }

    public static void SavedNetworks()
    {
        instance.savedNetworks();
    }

    void savedNetworks()
    {
        int nb = 1;
        byte[] b = new byte[nb];
        b[0] = 1;
        send(503, b);
    }

    public static void ResetGyro()
    {
        instance.resetGyro();
    }

    void resetGyro()
    {
        int nb = 1;
        byte[] b = new byte[nb];
        b[0] = 1;
        send(4001, b);
    }

    public static void ChangeVolume(byte v)
    {
        instance.changeVolume(v);
    }

    /// <summary>
    /// The volume byte is sent as given, and no range is enforced here.
    /// </summary>
    void changeVolume(byte v)
    {
        int nb = 1;
        byte[] b = new byte[nb];
        b[0] = v;
        send(4002, b);
    }

    public static void RequestSensor()
    {
        instance.requestSensor();
    }

    void requestSensor()
    {
        int nb = 1;
        byte[] b = new byte[nb];
        b[0] = 1;
        send(4000, b);
    }

    public static void StopPatrol()
    {
        instance.stopPatrol();
    }

    void stopPatrol()
    {
        int nb = 1;
        byte[] b = new byte[nb];
        b[0] = 1;
        send(3004, b);
    }

    public static void RequestVersion()
    {
        instance.requestVersion();
    }

    /// <summary>
    /// Uses the same framing as videostream with code 510 and a zero argument byte, going through
    /// SendRaw rather than send.
    /// </summary>
    void requestVersion()
    {
        uint len0 = 7;
        ushort cmd0 = 510;
        byte[] packet = new byte[len0];
        int pos = 0;
        byte[] c = System.BitConverter.GetBytes(len0);
        System.Array.Copy(c, 0, packet, pos, c.Length);
        pos += c.Length;
        c = System.BitConverter.GetBytes(cmd0);
        System.Array.Copy(c, 0, packet, pos, c.Length);
        pos += c.Length;
        packet[pos] = 0;
        pos++;
        ZalleRia.ServerService.SendRaw(string.Empty, packet);
    }

    /// <summary>
    /// Maps LocalService.CurrentLanguage by exact, case-sensitive string match, and any other value
    /// falls back to EN.
    /// </summary>
    public static KeywordLanguage CurrentLang
    {
        get
        {
            if (LocalService.CurrentLanguage == "japanese") return KeywordLanguage.JP;
            else if (LocalService.CurrentLanguage == "chinese (simplified)") return KeywordLanguage.CN;
            else if (LocalService.CurrentLanguage == "english (uk)") return KeywordLanguage.UK;
            else return KeywordLanguage.EN;
        }
    }
    public static void Training(bool on, KeywordLanguage kwl, byte walksteps, byte turnsteps)
    {
        instance.training(on, kwl, walksteps, turnsteps);
    }

    /// <summary>
    /// lang only feeds the log line. Byte 3 is never written and stays zero, giving [on, walksteps,
    /// turnsteps, 0, letter, letter]. A KeywordLanguage value outside the four cases leaves both
    /// letters zero.
    /// </summary>
    void training(bool on, KeywordLanguage kwl, byte walksteps, byte turnsteps)
    {
        string lang = "Training_";
        // The language letters go at bytes 4 and 5, so the payload is six bytes long.
        int nb = 1 + 1 + 1 + 1 + 2;
        byte[] b = new byte[nb];
        switch (kwl)
        {
            case KeywordLanguage.UK:
                lang += "UK";
                b[1+3] = (byte)'U';
                b[1+4] = (byte)'K';
                break;
            case KeywordLanguage.JP:
                lang += "JP";
                b[1 + 3] = (byte)'J';
                b[1 + 4] = (byte)'P';
                break;
            case KeywordLanguage.CN:
                lang += "CN";
                b[1 + 3] = (byte)'C';
                b[1 + 4] = (byte)'N';
                break;
            case KeywordLanguage.EN:
                lang += "EN";
                b[1 + 3] = (byte)'E';
                b[1 + 4] = (byte)'N';
                break;
        }
        Debug.Log("Training:  " + lang + " " + on);
        b[0] = (byte)(on ? 1 : 0);
        b[1] = walksteps;
        b[2] = turnsteps;
        send(3005, b);
    }
}
