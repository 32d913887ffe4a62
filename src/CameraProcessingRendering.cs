/*
 * Gives this camera its own fog settings and post-processing profile without changing what other
 * cameras render. Start snapshots the global RenderSettings fog values and the profile of the
 * PostProcessingBehaviour on the same GameObject. OnPreRender writes this component's values just
 * before the camera draws, and OnPostRender writes the snapshot back afterwards.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class CameraProcessingRendering : MonoBehaviour 
{
	//////////////////////////FOG///////////////////////////
	public bool Fog;
	public FogMode FogMode;
	public Color FogColor;
	public float FogDensity;
	public float FogStartDistance;
	public float FogEndDistance; 
	
	private bool _PreviousFog;
	private FogMode _PreviousFogMode;
	private Color _PreviousFogColor;
	private float _PreviousFogDensity;
	private float _PreviousFogStartDistance;
	private float _PreviousFogEndDistance;

	//////////////////////////POST-PROCESSING///////////////////////////
	public PostProcessingProfile PostProcessingProfile;
	
	private PostProcessingProfile _PreviousPostProcessingProfile;
	private PostProcessingBehaviour _PostProcessingBehaviour;

	/// <summary>
	/// The snapshot is taken only once, so any fog change other code makes to RenderSettings after
	/// Start is overwritten after every render of this camera.
	/// </summary>
	void Start() 
	{
		_PreviousFog = RenderSettings.fog;
		_PreviousFogColor = RenderSettings.fogColor;
		_PreviousFogDensity = RenderSettings.fogDensity;
		_PreviousFogMode = RenderSettings.fogMode;
		_PreviousFogStartDistance = RenderSettings.fogStartDistance;
		_PreviousFogEndDistance = RenderSettings.fogEndDistance;

		// A PostProcessingBehaviour must be on the same GameObject, or the next line throws.
		_PostProcessingBehaviour = GetComponent<PostProcessingBehaviour>();
		_PreviousPostProcessingProfile = _PostProcessingBehaviour.profile;
	}

	void OnPreRender()
	{
		//Set Fog
		RenderSettings.fog = Fog;
		RenderSettings.fogColor = FogColor;
		RenderSettings.fogDensity = FogDensity;
		RenderSettings.fogMode = FogMode;
		RenderSettings.fogStartDistance = FogStartDistance;
		RenderSettings.fogEndDistance = FogEndDistance;

		//Set
		_PostProcessingBehaviour.profile = PostProcessingProfile;
	}

	void OnPostRender()
	{
		//Set Fog
		RenderSettings.fog = _PreviousFog;
		RenderSettings.fogColor = _PreviousFogColor;
		RenderSettings.fogDensity = _PreviousFogDensity;
		RenderSettings.fogMode = _PreviousFogMode;
		RenderSettings.fogStartDistance = _PreviousFogStartDistance;
		RenderSettings.fogEndDistance = _PreviousFogEndDistance;

		//Set
		_PostProcessingBehaviour.profile = _PreviousPostProcessingProfile;
	}
}
