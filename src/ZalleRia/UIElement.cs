/*
 * Component carrying a Props value, a serializable struct of generic slots that UIContainer copies
 * into each CoreUIBase it creates.
 */
using UnityEngine;
namespace ZalleRia { 
[System.Serializable]
public class UIElement : MonoBehaviour
{
	
	/// <summary>
	/// Being a struct, each assignment copies it.
	/// </summary>
	[System.Serializable]			
	public struct Props
	{
		public string id;


		public RectTransform rt;

		public string key;
		public string key2;
		public string key3;

		public Color backColor;
		public Color pipColor;

		public float f1;
		public float f2;

		public Vector3 scaleMultiplier;

		public int i1;
		public int i2;

		public bool b1;
		public bool b2;

		public Sprite icon;
	}

	public Props props;
		
}

}
