using UnityEngine;

/// <summary>
/// Сoding UTF-8 (Это необходимо для правильного отображения комментариев на русском языке)
/// 
/// Скрипт поворачивает частицу по заданной оси NormalizedRotateVector на случайное значение в диапазоне [0,360]
/// 
/// </summary>

public class RandomRotateOnStart : MonoBehaviour
{

	public Vector3 NormalizedRotateVector = new Vector3(0.0f,1.0f,0.0f);///< Вектор - ось вращения
	private Transform t;		///< Ссылка на Transform
	bool isInitialized = false; ///< Флаг, показывающий был ли вызов старта

	void Start ()
	{
		t = transform;
		// The integer overload gives whole degrees 0 to 359, added to the current rotation rather
		// than replacing it.
		t.Rotate (NormalizedRotateVector * UnityEngine.Random.Range (0, 360));
		isInitialized = true;
	}

	// Starts when it is enabled
	void OnEnable () {
		// The first OnEnable runs before Start, while t is unset, so only re-enables rotate again.
		if (isInitialized)
			t.Rotate (NormalizedRotateVector * UnityEngine.Random.Range (0, 360));
		
	}
}
