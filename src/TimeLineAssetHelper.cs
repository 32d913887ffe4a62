/*
 * Timeline clip asset that builds a TimeLineSendMsg playable and copies its target reference,
 * message name and integer argument into it.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TimeLineAssetHelper : PlayableAsset 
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

	public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
	{
		
	    var playable = ScriptPlayable<TimeLineSendMsg>.Create(graph, 0);
		var tlsm = playable.GetBehaviour();

		// The exposed reference is copied unresolved; the behaviour resolves it when the graph
		// starts.
		tlsm.sendMsgTo = sendMsgTo;
		tlsm.sendMsg = sendMsg;
		tlsm.intValue = intValue;

		return playable;

	}

}
