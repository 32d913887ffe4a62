/*
 * Drives a connection flow in which the app, over its client link, sends a byte-order packet,
 * reads back an identifier, requests a network list and then sends a direct-connect command.
 * configure() starts that chain, each reply callback starts the next send, and the last reply
 * closes the link and sets configured. The public flags are read and written by the DCModeA action
 * and decision assets. timer is reset on every state entry and feeds their time limits. Entering
 * certain named states sets Next and calls Done to hand control to another flow.
 */
using UnityEngine.UI;
using UnityEngine;
using ZalleRia;
using System.Collections.Generic;
using System;

public class DCModeAAIController : ConnectivityAIStateController
{
    /// <summary>
    /// Set when the Wi-Fi settings are opened, so the launch action fires once; cleared on start-up
    /// and on entering DCModeARelaunchWifiState.
    /// </summary>
    public bool settings_launched = false;

    public bool connected = false;
    public bool connecting = false;

    /// <summary>
    /// configuring is raised when the packet chain starts and configured when it ends; the
    /// configure action runs only while both are false.
    /// </summary>
    public bool configuring = false;
    public bool configured  = false;


    /// <summary>
    /// Command ids passed to ClientService.Send for each request in the configure chain.
    /// </summary>
    private ushort DIRECT_CONNECT = 504;
    private ushort NETWORK_LIST   = 500;
    private ushort DISCONNECT     = 501;
    private ushort ADD_NETWORK    = 502;
    /// <summary>
    /// Code written into the raw byte-order packet just before the platform flag.
    /// </summary>
    private byte BYTE_ORDER       = 10;


    private byte LITTLE_ENDIAN = 0;
    private byte BIG_ENDIAN    = 1;

    /// <summary>
    /// Advances timer by the frame time in seconds; the decisions compare it with fixed limits of
    /// 4, 20 and 30.
    /// </summary>
    public override void update()
    {
        timer += Time.deltaTime;
    }

    /// <summary>
    /// Clears every flow flag, so a restarted flow configures and opens settings afresh.
    /// </summary>
    public override void StartUpAI(List<UIContainer> containers_)
    {
        base.StartUpAI(containers_);
        settings_launched = false;
        connected = false;
        connecting = false;
        configuring = false;
        configured = false;
    }


    public override string debug()
    {
        string display = base.debug();
        display += NetworkService.IPAddress + "\n";
        display += "Broadcasting is " + BroadcastService.Active + "\n";
        display += "Server Connection count = " + ServerService.ConnectionCount + "\n";
        display += "Client Connection  = " + ClientService.IsConnected + "\n";
        return display;
    }


    protected override void playTransitionSound()
    {
        audioplayer.Play(0);
    }

    protected override void Done()
    {
        base.Done();
    }

    protected override bool create()
    {
        if(base.create())
        {
            current_container.transitionOn(null);
            return true;
        }
        return false;
    }




    public override void TransitionToState(AI_State nextState)
    {
        if (nextState != remainState)
        {
            // Only AIConnectivityState instances are accepted; any other state is logged and the
            // current state stays unchanged.
            if (nextState is AIConnectivityState)
            {
                currentState = nextState;
                create();
                // Reset after create, so the timer-based decisions count from entry into this
                // state.
                timer = 0;
                if (currentState.name == "DCModeAGotoDirectConnectState")
                {
                    Next = "DirectConnect";
                    Done();
                }
                else if (currentState.name == "DCModeGotoDirectlyConnectState")
                {
                    // Clearing both flags lets the configure action start the packet chain again
                    // on its next Act.
                    configuring = false;
                    configured  = false;
                    timer = 0;
                }
                else if (currentState.name == "DCModeConfiguredState")
                {
                    Next = "SearchRobotDC";
                    Done();
                }
                else if (currentState.name == "DCModeGotoWifiSelectionState")
                {
                    Next = "WifiSelect";
                    Done();
                }
                else if (currentState.name == "DCModeARelaunchWifiState")
                {
                    // Lets the launch action open the Wi-Fi settings a second time.
                    settings_launched = false;
                }
            }
            else
            {
                Debug.LogError("DCModeAAIContoller state ! AIConnectivityState");
            }
        }
    }

    /// <summary>
    /// Last step of the chain: sends the direct-connect command with a single 0x01 byte. Its reply
    /// closes the client link, marks configured and resumes the AI, so the configured decision can
    /// fire after 4 seconds.
    /// </summary>
    private void sendDirectConnect()
    {
        
        byte[] data = new byte[1];
        data[0]     = 0x01;

        ClientService.Send(DIRECT_CONNECT, data, (response) => {
            Debug.Log("DirectConnect sent");
            ClientService.Disconnect();
            configured = true;
            aiActive = true;
        }, false);

       

    }

    /// <summary>
    /// Gives the same end state as the sendDirectConnect reply but sends nothing.
    /// </summary>
    private void _configure()
    {
        ClientService.Disconnect();
        configured = true;
        aiActive = true;
    }

    /// <summary>
    /// Requests the network list with a four-byte zero payload; the reply's contents go unused and
    /// only trigger sendDirectConnect.
    /// </summary>
    private void refreshNetworkList()
    {
        byte[] data = new byte[4];
        data[0] = 0;
        data[1] = 0;
        data[2] = 0;
        data[3] = 0;
        Debug.Log("Sending Request for Network List");
        ClientService.Send(NETWORK_LIST, data, (response) =>
            {
                sendDirectConnect();
            }, false);
    }

    /// <summary>
    /// First step of the chain: sends a six-byte raw packet whose last byte is 0 on a little-endian
    /// host and 1 on a big-endian one.
    /// </summary>
    private void sendByteOrder()
    {
        bool isLittleEndian = BitConverter.IsLittleEndian;

        byte platform = isLittleEndian ? LITTLE_ENDIAN : BIG_ENDIAN;
        byte[] data = new byte[6];
        data[0] = 6;
        data[1] = 0;
        data[2] = 0;
        data[3] = 0;
        data[4] = BYTE_ORDER;
        data[5] = platform;

        Debug.Log("Sending Raw Data for Byte Order");
        ClientService.SendRaw(data, (response) =>
        {
            // Bytes 6 and 7 of the reply become a four-digit upper-case hex string, so 0x0A and
            // 0x3F give "0A3F", stored as the profile's TrooperNumber. A reply shorter than eight
            // bytes throws here.
            string trooper_no = string.Format("{0:X2}{1:X2}", response[6], response[7]);
            Debug.Log("trooper number " + trooper_no + "from  from byte order ");
            ProfileService.TrooperNumber = trooper_no;
            refreshNetworkList();
            
            // Pauses the AI; the direct-connect reply callback resumes it.
            aiActive = false;
        }, false);


    }

    /// <summary>
    /// Sets configuring before sending, so the configure action does not start a second chain while
    /// replies are pending.
    /// </summary>
    public void configure()
    {
        configuring = true;
        sendByteOrder();
    }



}
