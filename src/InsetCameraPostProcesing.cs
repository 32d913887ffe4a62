/*
 * Swaps the camera's clear flags, the global fog toggle and the scene sun light to this
 * component's values just before the camera renders, and back right after, so other cameras keep
 * the scene settings. Start snapshots those values, and also the skybox and the post-processing
 * profile, from the Camera and the PostProcessingBehaviour on the same GameObject.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class InsetCameraPostProcesing : MonoBehaviour 
{
	//////////////////////FOG/////////////////////////////
	public bool Fog;
	public Material SkyboxMaterial;
	
	private bool _PreviousFog;
	private Material _PreviousSkyboxMaterial;

	//////////////////////POST-PROCESSING/////////////////////////////
	public PostProcessingProfile PostProcessingProfile;
	private PostProcessingProfile _PreviousPostProcessingProfile;
	private PostProcessingBehaviour _PostProcessingBehaviour;

	//////////////////////SUN LIGHT/////////////////////////////
	public Light _SunLight;
	private Light _PreviousSunLight;

	//////////////////////INSET CAMERA/////////////////////////////
	//Camera Type
	private Camera _Camera;
	public CameraClearFlags CameraClearFlags;
	private CameraClearFlags _PreviusCameraClearFlags;


	void Start() 
	{
		//FOG
		_PreviousFog = RenderSettings.fog;

		//POST-PROCESSING
		_PostProcessingBehaviour = GetComponent<PostProcessingBehaviour>();
		_PreviousPostProcessingProfile = _PostProcessingBehaviour.profile;

		//SKYBOX
		_PreviousSkyboxMaterial = RenderSettings.skybox;

		//SUN LIGHT
		_PreviousSunLight = RenderSettings.sun;

		//CAMERA TYPE
		_Camera = gameObject.GetComponent<Camera>();
		_PreviusCameraClearFlags = _Camera.clearFlags;
	}

	void OnPreRender()
	{
		_Camera.clearFlags = CameraClearFlags;
		RenderSettings.fog = Fog;
		RenderSettings.sun = _SunLight;
	}

	void OnPostRender()
	{
		// The restore uses the Start snapshot, so changes made elsewhere after Start are
		// overwritten after each render of this camera.
		_Camera.clearFlags = _PreviusCameraClearFlags;
		RenderSettings.fog = _PreviousFog;
		RenderSettings.sun = _PreviousSunLight;
	}
}
