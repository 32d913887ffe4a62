/*
 * Drives a demo screen that sends small raw packets to a connected device through ClientService
 * and switches looping music. connect opens the link once and, on success, at once sends a
 * byte-order packet. The numbered buttons send a 7-byte command packet, but only while
 * ClientService reports a connection. slides plays an effect on its first call and loads the
 * Simulator scene on later calls, with slide_no as the counter.
 */
using System;
using ZalleRia;
using UnityEngine;
using UnityEngine.UI;

public class Demo_Scene : MonoBehaviour
{
    private byte BIG_ENDIAN = 0x01;
    /// <summary>
    /// Left unset, so it holds the byte default 0. sendByteOrder sends it on little-endian hosts,
    /// and sends BIG_ENDIAN (1) on others.
    /// </summary>
    private byte LITTLE_ENDIAN;
    private byte BYTE_ORDER = 0x0a;
    private enum State
    {
        IDLE,
        COULD_NOT_CONNECT,
        CONNECTING,
        CONNECTED
    }

    private State state;
    public Text statusText;

    private int slide_no;

    // Use this for initialization
    void Start()
    {
        slide_no = 0;
    }
	
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Packet layout: bytes 0-3 hold the total length 7 as a uint, bytes 4-5 hold command code 0x82
    /// as a UInt16, and byte 6 holds the button number. Both multi-byte fields are in host byte
    /// order, which sendByteOrder announces. When not connected, nothing is sent and the status
    /// text is unchanged.
    /// </summary>
    private void sendButton(byte butno)
    {
        if (ClientService.IsConnected)
        {
            var b = new byte[7];
            uint payload_length = 7;
            UInt16 command_code = 0x82;
            byte[] length_bytes = BitConverter.GetBytes(payload_length); // host byte order
            Array.Copy(length_bytes, 0, b, 0, length_bytes.Length);
            length_bytes = BitConverter.GetBytes(command_code); // host byte order
            Array.Copy(length_bytes, 0, b, 4, length_bytes.Length); // command code

            b[6] = butno; // Button Number

            Debug.Log("Sending Raw Data for Byte Order");
            ClientService.SendRaw(b, (r) =>
            {
                statusText.text = "Button " + butno + " sent.";
                Debug.Log("got ack from button sent");
            });
        }

    }
    
    public void training()
    {
        sendButton(0);
        Debug.Log("Training");
        // The march replaces menu music A only while A is playing, so later presses while the
        // march loops do not restart it.
        if(SoundService.Playing("ST_MenuMusicA"))
        {
            SoundService.Stop("ST_MenuMusicA");
            SoundService.Loop("ImperialMarch", 0.4f);
        }
    }

    public void mission()
    {
        sendButton(1);
        Debug.Log("Mission");

    }

    public void sentry()
    {
        sendButton(2);
        Debug.Log("Sentry");

    }

    public void fourthbutton()
    {
        sendButton(3);
        Debug.Log("Fourth Button");

    }

    public void slides()
    {
        if (SoundService.Playing("ImperialMarch") == true)
        {
            SoundService.Stop("ImperialMarch");
        }
        if (SoundService.Playing("ST_MenuMusicA") == true)
        {
            SoundService.Stop("ST_MenuMusicA");
        }
        if (SoundService.Playing("ST_MenuMusicB") == false)
        {
            SoundService.Loop("ST_MenuMusicB", 0.4f);
        }
        // The first call plays the effect and advances the counter. Every later call loads the
        // Simulator scene, since slide_no is reset only in Start.
        if (slide_no == 0)
        {
            BlingMaster.PlayBling("armode_show");
            slide_no++;
        }
        else
        {
            SceneService.LoadScene("Simulator");
        }
    }
    private void sendByteOrder()
    {
        bool isLittleEndianSystem = System.BitConverter.IsLittleEndian;
        byte byteOrderToTrooper = isLittleEndianSystem ? LITTLE_ENDIAN : BIG_ENDIAN;
        var b = new byte[6];
        // The length 6 is written low byte first by hand rather than through BitConverter, so this
        // packet has the same layout on any host.
        b[0] = 6;
        b[1] = 0;
        b[2] = 0;
        b[3] = 0;
        b[4] = BYTE_ORDER;
        b[5] = byteOrderToTrooper;

        Debug.Log("Sending Raw Data for Byte Order");
        ClientService.SendRaw(b, (r) =>
        {
            statusText.text = "Byte Order sent.\nThe trooper is ready.";
            Debug.Log("got ack from byte order");
        });
    }

    public void connect()
    {
        if (ClientService.IsConnected)
        {
            return;
        }
        state = State.CONNECTING;
        statusText.text = "Connecting...";
        ClientService.Connect((r) =>
        {
            if (r==true)
            {
                state = State.CONNECTED;
                statusText.text = "Connected...";
                // Called from the connect callback, so a byte-order packet follows each successful
                // connection.
                sendByteOrder();
            }
            else {
                state = State.COULD_NOT_CONNECT;
                statusText.text = "Could not connected...";
            }
        });
    }
}
