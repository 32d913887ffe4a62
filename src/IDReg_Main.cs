/*
 * Manages four ID slots, each with an ON/OFF flag (ID1–ID4), a photo Image, a placeholder image
 * and a delete button. The flags are kept in persistentDataPath as "IDInfo", one line per slot in
 * order, and each photo as "Id{n}.png". Update shows the photo and delete button or the
 * placeholder for each slot from its flag on every frame. Picking a slot opens the lineup and
 * video panels and hides this object. Deleting a slot clears its flag, pushes a delete command
 * script and rewrites the saved data.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class IDReg_Main : MonoBehaviour
{
	private void Start()
	{
		LoadIdData();
	}

	/// <summary>
	/// Runs every frame, so a change to any flag shows on screen one frame later without any other
	/// refresh call.
	/// </summary>
	private void Update()
	{
		if (ID1)
		{
			Image1.gameObject.SetActive(true);
			BackupImage1.gameObject.SetActive(false);
			DeleteButton_1.SetActive(true);
		}
		else
		{
			Image1.gameObject.SetActive(false);
			BackupImage1.gameObject.SetActive(true);
			DeleteButton_1.SetActive(false);
		}
		if (ID2)
		{
			Image2.gameObject.SetActive(true);
			BackupImage2.gameObject.SetActive(false);
			DeleteButton_2.SetActive(true);
		}
		else
		{
			Image2.gameObject.SetActive(false);
			BackupImage2.gameObject.SetActive(true);
			DeleteButton_2.SetActive(false);
		}
		if (ID3)
		{
			Image3.gameObject.SetActive(true);
			BackupImage3.gameObject.SetActive(false);
			DeleteButton_3.SetActive(true);
		}
		else
		{
			Image3.gameObject.SetActive(false);
			BackupImage3.gameObject.SetActive(true);
			DeleteButton_3.SetActive(false);
		}
		if (ID4)
		{
			Image4.gameObject.SetActive(true);
			BackupImage4.gameObject.SetActive(false);
			DeleteButton_4.SetActive(true);
		}
		else
		{
			Image4.gameObject.SetActive(false);
			BackupImage4.gameObject.SetActive(true);
			DeleteButton_4.SetActive(false);
		}
	}

	/// <summary>
	/// Slot 1 pairs with COMMANDER, and the slot number goes to the lineup panel's IndexID. Slots
	/// 2–4 follow the same pattern with CAPTAIN, LIEUTENANT and SCUM.
	/// </summary>
	public void OnID_1()
	{
		CurrentUserSellected = UserIDType.COMMANDER;
		OpenLineupPanel();
		_IDReg_LineupPanel.GetComponent<IDReg_LineupPanel>().IndexID = 1;
	}

	public void OnID_2()
	{
		CurrentUserSellected = UserIDType.CAPTAIN;
		OpenLineupPanel();
		_IDReg_LineupPanel.GetComponent<IDReg_LineupPanel>().IndexID = 2;
	}

	public void OnID_3()
	{
		CurrentUserSellected = UserIDType.LIEUTENANT;
		OpenLineupPanel();
		_IDReg_LineupPanel.GetComponent<IDReg_LineupPanel>().IndexID = 3;
	}

	public void OnID_4()
	{
		CurrentUserSellected = UserIDType.SCUM;
		OpenLineupPanel();
		_IDReg_LineupPanel.GetComponent<IDReg_LineupPanel>().IndexID = 4;
	}

	/// <summary>
	/// Shows the lineup and video panels in place of the 2D background and starts streaming through
	/// IDReg_Video's static entry point. It then deactivates this object, which also stops this
	/// Update until the object is enabled again.
	/// </summary>
	private void OpenLineupPanel()
	{
		_IDReg_LineupPanel.SetActive(true);
		_Root2D_Background.SetActive(false);
		_IDReg_VideoPanel.SetActive(true);
		IDReg_Video.StartVideo();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Only a line that is exactly "ON" sets a flag. Any other text, or a missing line (ReadLine
	/// returns null at end of file), clears it. When the file does not exist, the flags keep their
	/// current values and no images load.
	/// </summary>
	public void LoadIdData()
	{
		string text = Application.persistentDataPath + "/IDInfo";
		if (System.IO.File.Exists(text))
		{
			using (StreamReader streamReader = System.IO.File.OpenText(text))
			{
				string a = streamReader.ReadLine();
				if (a == "ON")
				{
					ID1 = true;
				}
				else
				{
					ID1 = false;
				}
				a = streamReader.ReadLine();
				if (a == "ON")
				{
					ID2 = true;
				}
				else
				{
					ID2 = false;
				}
				a = streamReader.ReadLine();
				if (a == "ON")
				{
					ID3 = true;
				}
				else
				{
					ID3 = false;
				}
				a = streamReader.ReadLine();
				if (a == "ON")
				{
					ID4 = true;
				}
				else
				{
					ID4 = false;
				}
			}
			LoadIdImages();
		}
	}

	/// <summary>
	/// For each flagged slot whose PNG exists, the sprite's texture is painted white and then
	/// overwritten in place by the decoded PNG. LoadImage replaces the texture's size and contents
	/// with the PNG's.
	/// </summary>
	private void LoadIdImages()
	{
		if (ID1)
		{
			string path = Application.persistentDataPath + "/Id1.png";
			if (System.IO.File.Exists(path))
			{
				ClearTexture(Image1.sprite.texture);
				byte[] data = System.IO.File.ReadAllBytes(path);
				Image1.sprite.texture.LoadImage(data);
				Image1.sprite.texture.Apply();
			}
		}
		if (ID2)
		{
			string path2 = Application.persistentDataPath + "/Id2.png";
			if (System.IO.File.Exists(path2))
			{
				ClearTexture(Image2.sprite.texture);
				byte[] data2 = System.IO.File.ReadAllBytes(path2);
				Image2.sprite.texture.LoadImage(data2);
				Image2.sprite.texture.Apply();
			}
		}
		if (ID3)
		{
			string path3 = Application.persistentDataPath + "/Id3.png";
			if (System.IO.File.Exists(path3))
			{
				ClearTexture(Image3.sprite.texture);
				byte[] data3 = System.IO.File.ReadAllBytes(path3);
				Image3.sprite.texture.LoadImage(data3);
				Image3.sprite.texture.Apply();
			}
		}
		if (ID4)
		{
			string path4 = Application.persistentDataPath + "/Id4.png";
			if (System.IO.File.Exists(path4))
			{
				ClearTexture(Image4.sprite.texture);
				byte[] data4 = System.IO.File.ReadAllBytes(path4);
				Image4.sprite.texture.LoadImage(data4);
				Image4.sprite.texture.Apply();
			}
		}
	}

	/// <summary>
	/// CreateText replaces any existing file, and the lines are written in slot order 1–4, the same
	/// order LoadIdData reads them back.
	/// </summary>
	public void SaveIdData()
	{
		string text = Application.persistentDataPath + "/IDInfo";
		Debug.Log(text);
		using (StreamWriter streamWriter = System.IO.File.CreateText(text))
		{
			if (ID1)
			{
				streamWriter.WriteLine("ON");
			}
			else
			{
				streamWriter.WriteLine("OFF");
			}
			if (ID2)
			{
				streamWriter.WriteLine("ON");
			}
			else
			{
				streamWriter.WriteLine("OFF");
			}
			if (ID3)
			{
				streamWriter.WriteLine("ON");
			}
			else
			{
				streamWriter.WriteLine("OFF");
			}
			if (ID4)
			{
				streamWriter.WriteLine("ON");
			}
			else
			{
				streamWriter.WriteLine("OFF");
			}
		}
		SaveIdImages();
	}

	/// <summary>
	/// Writes only the slot named by iSaveIndex; any value outside 1–4 writes no image. It then
	/// reloads the flags and images from disk through LoadIdData.
	/// </summary>
	private void SaveIdImages()
	{
		if (iSaveIndex == 1)
		{
			string path = Application.persistentDataPath + "/Id1.png";
			byte[] bytes = Image1.sprite.texture.EncodeToPNG();
			System.IO.File.WriteAllBytes(path, bytes);
		}
		else if (iSaveIndex == 2)
		{
			string path2 = Application.persistentDataPath + "/Id2.png";
			byte[] bytes2 = Image2.sprite.texture.EncodeToPNG();
			System.IO.File.WriteAllBytes(path2, bytes2);
		}
		else if (iSaveIndex == 3)
		{
			string path3 = Application.persistentDataPath + "/Id3.png";
			byte[] bytes3 = Image3.sprite.texture.EncodeToPNG();
			System.IO.File.WriteAllBytes(path3, bytes3);
		}
		else if (iSaveIndex == 4)
		{
			string path4 = Application.persistentDataPath + "/Id4.png";
			byte[] bytes4 = Image4.sprite.texture.EncodeToPNG();
			System.IO.File.WriteAllBytes(path4, bytes4);
		}
		LoadIdData();
	}

	/// <summary>
	/// Sets every pixel to white and uploads the change to the GPU with Apply.
	/// </summary>
	private void ClearTexture(Texture2D _texture)
	{
		Color[] pixels = _texture.GetPixels();
		for (int i = 0; i < pixels.Length; i++)
		{
			pixels[i] = Color.white;
		}
		_texture.SetPixels(pixels);
		_texture.Apply();
	}

	/// <summary>
	/// Builds a newline-separated command script and hands it to PushService. For slot 2, the
	/// delete line reads "DELETE_FACE 2".
	/// </summary>
	private void onDeleteDo(byte u8Slot)
	{
		string text = string.Empty;
		text += "LABEL BEGIN\n";
		text += "WAIT_WAV\n";
		text += "DELAY 100\n";
		text = text + "DELETE_FACE " + u8Slot.ToString() + "\n";
		text += "WAIT_WAV\n";
		PushService.Push(text);
	}

	/// <summary>
	/// The flag is cleared before SaveIdData so that the saved file records OFF for this slot.
	/// </summary>
	public void OnDelete_1()
	{
		ID1 = false;
		onDeleteDo(1);
		SaveIdData();
	}

	public void OnDelete_2()
	{
		ID2 = false;
		onDeleteDo(2);
		SaveIdData();
	}

	public void OnDelete_3()
	{
		ID3 = false;
		onDeleteDo(3);
		SaveIdData();
	}

	public void OnDelete_4()
	{
		ID4 = false;
		onDeleteDo(4);
		SaveIdData();
	}

	[SerializeField]
	private GameObject _Root2D_Background;

	[SerializeField]
	private GameObject _IDReg_LineupPanel;

	[SerializeField]
	private GameObject _IDReg_VideoPanel;

	public Image Image1;

	public Image Image2;

	public Image Image3;

	public Image Image4;

	public Image BackupImage1;

	public Image BackupImage2;

	public Image BackupImage3;

	public Image BackupImage4;

	/// <summary>
	/// True when a slot holds a registered ID. These flags drive what Update shows and which PNGs
	/// LoadIdImages reads.
	/// </summary>
	public bool ID1;

	public bool ID2;

	public bool ID3;

	public bool ID4;

	/// <summary>
	/// Selects which slot's photo SaveIdImages writes (1–4).
	/// </summary>
	public int iSaveIndex;

	[SerializeField]
	private GameObject DeleteButton_1;

	[SerializeField]
	private GameObject DeleteButton_2;

	[SerializeField]
	private GameObject DeleteButton_3;

	[SerializeField]
	private GameObject DeleteButton_4;

	public UserIDType CurrentUserSellected;
}
