/*
 * Timeline clip asset that passes an audio target and a clip choice to PlayAudioBehaviour; in the
 * inspector, OnValidate keeps the choice to one mode, preferring a name, then an index, then
 * random.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace ZalleRia {
	public class PlayAudio : PlayableAsset

	{
		public ExposedReference<COREAudioPlayer> sendMsgTo;
		COREAudioPlayer _sendMsgTo;
		public bool randomClip = false;
		bool _randomClip = false;
		public string clipName = string.Empty;
		string _clipName = string.Empty;
		public int clipIndex = -1;
		int _clipIndex = -1;

		/// <summary>
		/// Hands the behaviour the serialized values, which OnValidate keeps to one mode.
		/// </summary>
		public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
		{
			var playable = ScriptPlayable<PlayAudioBehaviour>.Create(graph, 0);
			var b = playable.GetBehaviour();
			b.clipName = clipName;
			b.clipIndex = clipIndex;
			b.randomClip = randomClip;
			b.sendMsgTo = sendMsgTo;

			return playable;
		}

		public void OnValidate()
		{
			Debug.Log(" Valadating!!! ");

			// Example: clipName "hit" with clipIndex 2 clears the index to -1; an empty name with
			// index 2 clears randomClip.
			if(string.IsNullOrEmpty(clipName))
			{
				if(clipIndex == -1)
				{
					if(randomClip)
						{
						clipIndex = -1;
						clipName = string.Empty;

						}
					else
					{
						// With no name, no index and randomClip off, the shadow fields are left as
						// they were.
						return;
					}

				}

				else
					{
					randomClip = false;
					clipName = string.Empty;
					}

			}

			else
			{
				clipIndex = -1;
				randomClip = false;
			}

			_clipName = clipName;
			_clipIndex = clipIndex ;
			_randomClip = randomClip;

		}

	}
}
