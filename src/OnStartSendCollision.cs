using UnityEngine;

/// <summary>
/// Сoding UTF-8 (Это необходимо для правильного отображения комментариев на русском языке)
/// 
/// Данный код написан с целью полузения ссылки на экземпляр класса (EffectSettings) для того чтобы симитировать столкновения частиц с препядствием
/// Так же вы можете использовать его в качестве шаблона для создания своих триггерных скриптов
/// В данном скрипте реализован поиск удаленного экземпляра класса (EffectSettings) по цепочке parent с последующей отправкой значения с о помощью метода OnCollisionHandler().
/// Что бы получить реальный контроль над параметром OnCollisionHandler необходимо викрстить EffectSettings.OnCollisionHandler в свой класс.
/// </summary>

public class OnStartSendCollision : MonoBehaviour {

	EffectSettings effectSettings;
	bool isInitialized = false;
	/// <summary>
	/// Climbs one parent at a time, searching that ancestor's whole subtree; if the root is reached
	/// with no match, effectSettings stays null.
	/// </summary>
	void GetEffectSettingsComponent(Transform tr)
	{
		Transform parentTransform =  tr.parent;
		if(parentTransform != null)
		{ 
			effectSettings = parentTransform.GetComponentInChildren<EffectSettings>();
			if(effectSettings == null)
			{
				GetEffectSettingsComponent(parentTransform.transform);
			}
		}
	}
	void Start () {
		GetEffectSettingsComponent (transform);
		// An empty CollisionInfo simulates an impact at once, with no real collision.
		effectSettings.OnCollisionHandler (new CollisionInfo ());
		isInitialized = true;
	}


	// Starts when it is enabled
	void OnEnable () {
		// The first OnEnable runs before Start, so the flag skips it; only later re-enables resend
		// the collision.
		if (isInitialized)
			effectSettings.OnCollisionHandler (new CollisionInfo ());
		
	}
}
