/*
 * Timeline behaviour that, when its clip starts playing, sends the named message with the integer
 * as argument to a GameObject resolved at graph start.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimeLineSendMsg : PlayableBehaviour
{
	public enum Command
	{
		GAZE = 3000,
		MOTOR = 1020

	}

	public ExposedReference<GameObject> sendMsgTo;
	GameObject _sendMsgTo;
	public string sendMsg;

	public int intValue;
	public Command cmd;


	public override void OnGraphStart(Playable playable)
	{
		
		_sendMsgTo= sendMsgTo.Resolve(playable.GetGraph().GetResolver());
	}

	public override void OnBehaviourPlay(Playable playable, FrameData info)
	{
		
		if(_sendMsgTo != null)
		{
		   // DontRequireReceiver means a target without a matching method is skipped instead of
		   // logging an error.
		   _sendMsgTo.SendMessage(sendMsg, (object)intValue, SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void OnBehaviourPause(Playable playable, FrameData info)
	{
	}
}
