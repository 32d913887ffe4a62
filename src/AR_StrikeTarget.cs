/*
 * A tappable strike target whose targeting ring pulses in scale along an animation curve. A tap
 * completes it only while the ring is at or below its starting scale and it has no pending child
 * targets. In Start, each child is given this object as its parent. Every child completion calls
 * ChildComplete, which removes the shield once all children are done and makes the parent
 * tappable. The rings move into the world canvas on the first enable and are then shown or hidden
 * along with this object.
 */
using UnityEngine;

using Vuforia;
using ZalleRia;

public class AR_StrikeTarget : MonoBehaviour
{
	public bool Fire;

	public bool Active;
	public bool Completed;
	bool setup;


	//time Laps
	float Step;
	float timer;

	//how fast it will run through
	public float MaxScale = 10;
	public float Speed = 5;

	//the Graph
	public AnimationCurve curve;


	//containers
	public GameObject Shield;
	public GameObject TargetingRing;
	public GameObject BoundsRing;
	public bool HasChildTargets;

	[HideInInspector]
	public AR_StrikeTarget ParentTarget;

	//the ring effect
	float StartScale = 1;
	public float Scale = 1;

	public AR_StrikeTarget[] ChildTargets;


	void Awake()
	{
	}

	void OnDisable()
	{


		// The rings are touched only after Setup has placed them.
		if (setup)
		{
			TargetingRing.SetActive(false);
			BoundsRing.SetActive(false);
		}

		timer = 0;
		Active = false;

	}

	void OnEnable()
	{

		// The first enable runs Setup. Later enables just show the rings again.
		if (setup)
		{
			TargetingRing.SetActive(true);
			BoundsRing.SetActive(true);


		}
		else
			Setup();


		Active = true;
	}

	void Start()
	{
		// Objects with children start out shielded and cannot be tapped.
		if (ChildTargets.Length > 0)
		{
			HasChildTargets = true;
			int sh = 0;
			while (sh < ChildTargets.Length)
			{
				ChildTargets[sh].ParentTarget = this;
				sh++;
			}

			if (Shield != null)
			{
				Shield = Instantiate(Shield, this.transform);
			}
		}
		else
			HasChildTargets = false;

	}



	void Update()
	{




		if (!Active) { return; }

		timer += Time.deltaTime;
		// The timer wraps every Speed seconds, so Step runs from 0 to 1.
		if (timer > Speed) { timer = 0; ; }
		Step = timer / Speed;


		// With Speed 5 and a timer of 2.5, Step is 0.5 and Scale is StartScale * curve(0.5) * 10.
		Scale = StartScale * curve.Evaluate(Step)* MaxScale;
		TargetingRing.transform.localScale = Vector3.one * Scale; ;
	}

	public void Taped()
	{

		// Counts only when curve * MaxScale has brought the ring down to or below its starting
		// size.
		if (Scale <= StartScale && !HasChildTargets)
		{
			Active = false;
			Completed = true;

			if (ParentTarget != null)
				ParentTarget.ChildComplete();

			gameObject.SetActive(false);
		}

	}

	public void ChildComplete()
	{
		int sh = 0;

        // Returns at the first unfinished child, so the shield stays up until every child is
        // complete.
        while (sh < ChildTargets.Length)
		{
			if (!ChildTargets[sh].Completed) { return; }
			sh++;
		}

		HasChildTargets = false;
		if (Shield != null) { Destroy(Shield); }

	}


	void Setup()
	{


		TargetingRing = WorldCanvasService.Add(TargetingRing, this.transform.position, TargetingRing.transform.rotation);
		TargetingRing.transform.localScale = transform.lossyScale;
		// StartScale becomes the ring's world scale on the x axis, the baseline Taped compares
		// against.
		StartScale = TargetingRing.transform.localScale.x;


		BoundsRing = WorldCanvasService.Add(BoundsRing, this.transform.position, BoundsRing.transform.rotation);
		BoundsRing.transform.localScale = transform.lossyScale;


		setup = true;
	}


	private void OnValidate()
	{
		if (Fire)
		{
			Fire = false;
			Taped();
			
		}
	}
}
