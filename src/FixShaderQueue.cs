using UnityEngine;

/// <summary>
/// 兼容性处理
/// 用于设置Shader的渲染队列
/// </summary>
public class FixShaderQueue : MonoBehaviour {

	//可以加到指定值(根据实际需要修改)
	public int AddQueue = 1;

	void Start () {

		// Editing sharedMaterial shifts the queue for every object using that material, and each
		// Start adds AddQueue again on top.
		if(GetComponent<Renderer>() != null)
		{
			//如果是Mesh或者粒子筛查 就直接修改sharedMaterial.renderQueue 用于增加显示优先级
			GetComponent<Renderer>().sharedMaterial.renderQueue += AddQueue;
		}
		else
		{
			//如果是Projector 一帧后修改 Projector的 material 也是用于增加显示优先级
			Invoke("SetProjectorQueue", 0.1f);
		}
	}

	void SetProjectorQueue()
	{
		GetComponent<Projector>().material.renderQueue += AddQueue;
	}
	
	void Update () {
	
	}
}
