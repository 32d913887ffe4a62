/*
 * Timeline behaviour that resolves a COREAudioPlayer when the graph starts and, when its clip
 * plays, asks it for a clip by name, else by index, else a random one.
 */
using UnityEngine;
using UnityEngine.Playables;
namespace ZalleRia { 
public class PlayAudioBehaviour : PlayableBehaviour
{
	public string clipName = string.Empty;
	public int clipIndex = -1;
	public bool randomClip = false;

	public ExposedReference<COREAudioPlayer> sendMsgTo;
	COREAudioPlayer _sendMsgTo;



	public override void OnGraphStart(Playable playable)
	{
		_sendMsgTo = sendMsgTo.Resolve(playable.GetGraph().GetResolver());
	}

	public override void OnBehaviourPlay(Playable playable, FrameData info)
	{
		if(_sendMsgTo != null)
		{
			if(!string.IsNullOrEmpty(clipName))
			{
				_sendMsgTo.Play(clipName);
				return;
			}

			// -1 marks no index.
			if(clipIndex != -1)
			{
				_sendMsgTo.Play(clipIndex);
				return;
			}

			_sendMsgTo.PlayRandom();

		}
	}
}

}
