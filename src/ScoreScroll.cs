/*
 * Score pop-up that bounces up from zero scale and eases toward its start position plus offset. It
 * starts one fade at the halfway point and destroys itself once duration has passed.
 */
using System;
using UnityEngine;

[Serializable]
public class ScoreScroll : MonoBehaviour
{
	public Vector3 offset;

	private Vector3 startPos;

	private Vector3 endPos;

	private float startTime;

	private bool ending;

	public float moveSpeed;

	public float duration;

	public ScoreScroll()
	{
		// Stays true until the fade starts, so FadeTo runs only once rather than every frame after
		// halfway.
		ending = true;
		moveSpeed = 1f;
		duration = 1f;
	}

	public virtual void Start()
	{
		startPos = transform.position;
		endPos = startPos + offset;
		startTime = Time.time;
		iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0f, 0f, 0f), "time", 0.5f, "easeType", "bounce"));
	}

	public virtual void Update()
	{
		if (!(Time.time - startTime >= duration))
		{
			// Moves a deltaTime times moveSpeed share of the remaining gap each frame, so it slows
			// near endPos and may never reach it.
			transform.position = Vector3.Lerp(transform.position, endPos, Time.deltaTime * moveSpeed);
			if (!(Time.time - startTime <= duration / 2f))
			{
				FadeObject();
			}
		}
		else
		{
			DestroyObject();
		}
	}

	public virtual void FadeObject()
	{
		if (ending)
		{
			iTween.FadeTo(gameObject, iTween.Hash("alpha", 0, "time", 0.3f));
			ending = false;
		}
	}

	public virtual void DestroyObject()
	{
		Destroy(gameObject);
	}

	public virtual void Main()
	{
	}
}
