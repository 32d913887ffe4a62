using UnityEngine;

/// <summary>
/// Adds AddQueue to the render queue of the shared material, or of the projector's material when
/// there is no renderer.
/// </summary>
public class ExplosionsShaderQueue : MonoBehaviour {

	private Renderer rend;
	public int AddQueue = 1;

	void Start () {
		//Register the audio source with the sound service
		AudioSource audioSource = GetComponent<AudioSource>();
		if (audioSource != null) {
			SoundService.Add(audioSource);
		}

		rend = GetComponent<Renderer>();
		
		//Check if have a renderer
		if (rend != null) {
			rend.sharedMaterial.renderQueue += AddQueue;
		} else {
			//Check if have a projector
			Invoke ("SetProjectorQueue", 0.1f);
		}
	}

	//Set the queue for a projector
	void SetProjectorQueue() {
		GetComponent<Projector>().material.renderQueue += AddQueue;
	}

	//Reapply queue after reactivation
	void OnEnable() {
		if (rend != null) {
			rend.sharedMaterial.renderQueue += AddQueue;
		}
	}

	//Recover queue
	void OnDisable() {
		if (rend != null) {
			// A queue of -1 hands draw order back to the shader's own queue.
			rend.sharedMaterial.renderQueue = -1;
		}
	}
}
