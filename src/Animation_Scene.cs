/*
 * Turns an array of commands set in the inspector into one byte buffer and sends it with
 * ServerService.SendRaw. The first entry writes only a list header: the total size, its command
 * code and the count of the other entries. Each later entry writes a 4-byte size and a 2-byte
 * command code, then fields that depend on the command. calcSize adds up every entry's Size to
 * allocate the buffer, so Size and make must match byte for byte; parse reads the header back into
 * the status text.
 */
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;
using System;
public class Animation_Scene : MonoBehaviour
{
    [Serializable]
    public class CommandData
    {
        public enum Command
        {
            /// <summary>
            /// Each code is written as a 2-byte value after the size field.
            /// </summary>
            COMMAND_LIST = 1000,
            SAVE_COMMANDS = 1001,
            PLAY_COMMANDS = 1002,
            MOVE_MOTOR = 1020,
            WAV = 1040,
            DELAY = 1050,
            WAIT_MOTORS = 1051,
            WAIT_ONE_MOTOR = 1052,
            WAIT_WAV = 1053,
            WAIT_ALL = 1054
        };

        public enum Motor
        {
            /// <summary>
            /// Motor values are written as one byte, so they must stay below 256.
            /// </summary>
            LEFT_ARM = 0,
            RIGHT_ARM,
            LEFT_LEG,
            RIGHT_LEG,
            WAIST,
            HEAD_LR,
            HEAD_UP,
            NO_MOTOR = 99
        };

        public UInt32 Size
        {
            get
            {
                // Commands not listed below give 0 bytes.
                UInt32 total = 0;

                if (cmd == Command.COMMAND_LIST)
                {
                    // 4 bytes of size, 2 of command and 2 of count.
                    return 4 + 2 + 2;
                }
                else if (cmd == Command.PLAY_COMMANDS)
                {
                    // Size, command, a 2-byte length, the text and a null terminator: "hi" gives
                    // 11 bytes.
                    return (UInt32)(4 + 2 + 2 + text.Length + 1);
                }
                else if (cmd == Command.SAVE_COMMANDS)
                {
                    return (UInt32)(4 + 2 + 2 + text.Length + 1);
                }
                else if (cmd == Command.MOVE_MOTOR)
                {
                    // Size, command, motor byte, position byte and 2-byte duration give 10 bytes.
                    return 4 + 2 + 1 + 1 + 2;
                }
                else if (cmd == Command.WAV)
                {
                    return (UInt32)(4 + 2 + 2 + text.Length + 1);
                }
                else if (cmd == Command.DELAY)
                {
                    return 4 + 2 + 2;
                }
                else if (cmd == Command.WAIT_MOTORS)
                {
                    return 4 + 2;
                }
                else if (cmd == Command.WAIT_ONE_MOTOR)
                {
                    return 4 + 2 + 1;
                }
                else if (cmd == Command.WAIT_ALL)
                {
                    return 4 + 2;
                }
                else if (cmd == Command.WAIT_WAV)
                {
                    return 4 + 2;
                }

                return total;
            }
        }

        public Command cmd = Command.COMMAND_LIST;

        public byte id;

        public Motor motor_id = Motor.NO_MOTOR;

        public byte position;
        public UInt16 duration;
        public string text = String.Empty;

        /// <summary>
        /// Writes the size passed in (the whole buffer length) rather than this entry's own Size,
        /// followed by the command and the count.
        /// </summary>
        public int makeList(byte[] bytes, int offset_, uint size, UInt16 count)
        {
            int offset = offset_;
            byte[] dataBytes;

            // BitConverter uses the machine's byte order, which parse reads back with the same
            // order.
            dataBytes = BitConverter.GetBytes(size);
            Array.Copy(dataBytes, 0, bytes, offset, dataBytes.Length);
            offset += 4;

            dataBytes = BitConverter.GetBytes((UInt16)cmd);
            Array.Copy(dataBytes, 0, bytes, offset, dataBytes.Length);
            offset += 2;

            dataBytes = BitConverter.GetBytes(count);
            Array.Copy(dataBytes, 0, bytes, offset, dataBytes.Length);
            offset += 2;

            return offset;

        }

        public int make(byte[] bytes, int offset_)
        {
            int offset = offset_;
            int begin = offset_;
            byte[] dataBytes;

            //Common for all
            dataBytes = BitConverter.GetBytes(Size);
            Array.Copy(dataBytes, 0, bytes, offset, dataBytes.Length);
            offset += 4;
            //Common for all
            dataBytes = BitConverter.GetBytes((UInt16)cmd);
            Array.Copy(dataBytes, 0, bytes, offset, dataBytes.Length);
            offset += 2;

            if (cmd == Command.MOVE_MOTOR)
            {
                bytes[offset] = (byte)motor_id;
                offset++;
                bytes[offset] = position;
                offset++;
                dataBytes = BitConverter.GetBytes(duration);
                Array.Copy(dataBytes, 0, bytes, offset, dataBytes.Length);
                offset += 2;
            }
            else if (cmd == Command.WAIT_MOTORS)
            {

            }
            else if (cmd == Command.WAIT_ONE_MOTOR)
            {
                bytes[offset] = (byte)motor_id;
                offset++;

            }
            else if (cmd == Command.WAIT_ALL)
            {

            }
            else if (cmd == Command.DELAY)
            {
                dataBytes = BitConverter.GetBytes(duration);
                Array.Copy(dataBytes, 0, bytes, offset, dataBytes.Length);
                offset += 2;

            }
            else if (cmd == Command.PLAY_COMMANDS || cmd == Command.SAVE_COMMANDS || cmd == Command.WAV)
            {
                // The length counts the null terminator written after the text.
                UInt16 len = (UInt16)(text.Length + 1);

                dataBytes = BitConverter.GetBytes(len);
                Array.Copy(dataBytes, 0, bytes, offset, dataBytes.Length);
                offset += 2;


                // ASCII gives one byte per character, so the byte count matches text.Length as
                // Size expects.
                dataBytes = System.Text.Encoding.ASCII.GetBytes(text);
                Array.Copy(dataBytes, 0, bytes, offset, dataBytes.Length);
                offset += dataBytes.Length;

                bytes[offset] = 0;
                offset++;
            }

            int end = offset;
            int num = end - begin;
            
            // Logs the bytes actually written next to Size so that any mismatch shows up.
            Debug.Log("cmd = " + cmd.ToString() + " size  =  " + Size.ToString() + "  end - begin = " + num.ToString());

            return offset;
        }
    };

    public InputField status;
    public CommandData[] commands;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void send()
    {

        uint size = calcSize();

        // The count leaves out the header entry; commands needs at least one entry, because
        // commands[0] is the header.
        byte[] data = new byte[size];

        UInt16 count = (UInt16)(commands.Length - 1);

        int offset = 0;
        offset = commands[0].makeList(data, offset, size, count);

        for (int i = 1; i < commands.Length; ++i)
        {
            offset = commands[i].make(data, offset);
        }

        // parse reads only the first 6 bytes: the total size and the header command code.
        status.text = parse(data);

        ServerService.SendRaw(string.Empty, data);
    }

    void connect()
    {


    }

    string parse(byte[] b)

    {
        string str = string.Empty;

        int size;
        int cmd;

        size = (int)BitConverter.ToUInt32(b, 0);

        cmd = BitConverter.ToUInt16(b, 4);

        str = "size = " + size.ToString() + "\n command = " + cmd.ToString() + "\n";

        return str;
    }
    uint calcSize()
    {
        UInt32 sum = 0;

        for (int i = 0; i < commands.Length; ++i)
        {
            // Includes the header's own Size: header, MOVE_MOTOR and DELAY give 8 + 10 + 8 = 26
            // bytes.
            sum = sum + commands[i].Size;
        }
        return sum;
    }
}
