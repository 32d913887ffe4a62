/*
 * Polls the linked tile every frame and enables this object's sprite only while that tile's
 * Directions is PAUSE.
 */
using UnityEngine;

public class PatrolPauseIcon : MonoBehaviour 
{
	#region Variables
	[SerializeField]
	private PatrolGridButton patrolGridButton;
	[SerializeField]
	private SpriteRenderer spriteRenderer;
	#endregion
	
	#region Methods
	private void Awake()
	{
		// The serialized renderer is replaced by this object's own renderer, which starts hidden.
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.enabled = false;
	}

	private void Update()
	{
		if( patrolGridButton.Directions == PatrolDirection.PAUSE)
		{
			spriteRenderer.enabled = true;
		}
		else
		{
			spriteRenderer.enabled = false;
		}
	}
	#endregion
}
