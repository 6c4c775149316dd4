/*
 * Plays one animation on a row of animated objects in turn: the first object starts at once and
 * each next one follows after a random delay. The row is started either on enable or by
 * InteractionDone. OnEnable only resets the counters. The first Update puts every object in its
 * idle or frozen pose and, with playOnEnable, hides them all and starts the row. Later Updates
 * count the delay down and advance until every object has played.
 */
using System;
using UnityEngine;

[AddComponentMenu("Norreno Studios/World/Interactive Segment Play Animation")]
public class InteractiveSegmentPlayAnimation : MonoBehaviour
{
	public string[] idleAnimations;

	public string animationToPlay;

	public Animation[] objectToPlayAnimation;

	public float minDelayBetweenAnimation;

	public float maxDelayBetweenAnimation;

	public float startAtTime = 0.05f;

	public bool playOnEnable;

	private float _timer;

	private int _index;

	private bool _firstStep;

	private void OnEnable()
	{
		this._index = 0;
		this._timer = 0f;
		this._firstStep = true;
	}

	private void OnDisable()
	{
		this.ResetAnimations();
	}

	private void Update()
	{
		if (this._firstStep)
		{
			this.ResetAnimations();
			if (this.playOnEnable)
			{
				this.SetEnabled(false);
				this.BeginPlayAnimation();
			}
			this._firstStep = false;
		}
		else if (this._index > 0 && this._index < this.objectToPlayAnimation.Length)
		{
			this._timer -= Time.deltaTime;
			if (this._timer < 0f)
			{
				if (!this.objectToPlayAnimation[this._index].gameObject.active)
				{
					this.objectToPlayAnimation[this._index].gameObject.SetActiveRecursively(true);
				}
				this.objectToPlayAnimation[this._index].CrossFade(this.animationToPlay, 0.2f);
				this._timer = UnityEngine.Random.Range(this.minDelayBetweenAnimation, this.maxDelayBetweenAnimation);
				this._index++;
			}
		}
	}

	public void InteractionDone()
	{
		if (!this.playOnEnable)
		{
			this.BeginPlayAnimation();
		}
	}

	private void BeginPlayAnimation()
	{
		if (this._index >= this.objectToPlayAnimation.Length)
		{
			return;
		}
		if (!this.objectToPlayAnimation[this._index].gameObject.active)
		{
			this.objectToPlayAnimation[this._index].gameObject.SetActiveRecursively(true);
		}
		this.objectToPlayAnimation[this._index].Play(this.animationToPlay);
		this._timer = UnityEngine.Random.Range(this.minDelayBetweenAnimation, this.maxDelayBetweenAnimation);
		this._index++;
	}

	private void ResetAnimations()
	{
		if (this.idleAnimations.Length > 0)
		{
			for (int i = 0; i < this.objectToPlayAnimation.Length; i++)
			{
				if (this.objectToPlayAnimation[i] != null)
				{
					this.objectToPlayAnimation[i].Play(this.idleAnimations[UnityEngine.Random.Range(0, this.idleAnimations.Length)]);
				}
			}
		}
		else
		{
			for (int j = 0; j < this.objectToPlayAnimation.Length; j++)
			{
				if (this.objectToPlayAnimation[j] != null)
				{
					// Play, Rewind, setting the time, Sample and Stop together pose the object at
					// startAtTime of animationToPlay and leave it still.
					this.objectToPlayAnimation[j].Play();
					this.objectToPlayAnimation[j].Rewind();
					this.objectToPlayAnimation[j][this.animationToPlay].time = this.startAtTime;
					this.objectToPlayAnimation[j].Sample();
					this.objectToPlayAnimation[j].Stop();
				}
			}
		}
	}

	private void SetEnabled(bool value)
	{
		for (int i = 0; i < this.objectToPlayAnimation.Length; i++)
		{
			if (this.objectToPlayAnimation[i] != null)
			{
				this.objectToPlayAnimation[i].gameObject.SetActiveRecursively(value);
			}
		}
	}
}
