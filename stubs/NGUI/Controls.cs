// Stand-in for NGUI's controls: buttons that send a message when clicked (the start clicks them by
// sending OnClick), check boxes and sliders that tell their receiver when their value changes, and
// ActiveAnimation, which plays a UI clip in real time and reports its end. NGUI's AnimationOrTween
// enums are the game's own (src/AnimationOrTween), so Play takes them as enum values.
using System;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	[SerializeField] bool mEnabled = true;

	// A disabled button takes no click.
	public bool isEnabled { get { return mEnabled; } set { mEnabled = value; } }
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// Sends functionName to the target (this object when none) with the button as argument.
	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName))
			return;
		UIButton button = GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
			return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	// Host-facing: toggles of the same non-zero group exclude each other; the receiver hears of
	// every change with the new value.
	public int group;
	public GameObject eventReceiver;
	public string functionName;
	[SerializeField] bool startsActive;

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { Set(value); }
	}

	public bool isChecked { get { return value; } set { this.value = value; } }

	// Reports the starting state once.
	void Start()
	{
		mStarted = true;
		mIsActive = startsActive;
		Notify();
	}

	void OnClick()
	{
		if (!enabled)
			return;
		value = group != 0 ? true : !value;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			startsActive = state;
			return;
		}
		if (mIsActive == state)
			return;
		if (group != 0 && state)
		{
			foreach (UIToggle other in transform.root.GetComponentsInChildren<UIToggle>(true))
				if (other != this && other.group == group && other.mIsActive)
					other.Set(false);
		}
		mIsActive = state;
		Notify();
	}

	void Notify()
	{
		if (eventReceiver == null || string.IsNullOrEmpty(functionName))
			return;
		UIToggle previous = current;
		current = this;
		eventReceiver.SendMessage(functionName, mIsActive, SendMessageOptions.DontRequireReceiver);
		current = previous;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	// Host-facing: the receiver hears of every change of value.
	public GameObject eventReceiver;
	public string functionName;
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue)
				return;
			mValue = v;
			if (eventReceiver == null || string.IsNullOrEmpty(functionName))
				return;
			UIProgressBar previous = current;
			current = this;
			eventReceiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
			current = previous;
		}
	}
}

public class UISlider : UIProgressBar
{
	public float sliderValue { get { return value; } set { this.value = value; } }
}

// Plays a clip of a UI animation with real time (so it runs while the game is paused) and sends
// callWhenFinished to eventReceiver when the clip has played to its end.
public class ActiveAnimation : MonoBehaviour
{
	public GameObject eventReceiver;
	public string callWhenFinished;

	Animation mAnim;
	string mClip;
	bool mRunning;

	// The game plays its clips forward; EnableCondition.EnableThenPlay is 1 in AnimationOrTween.
	public static ActiveAnimation Play(Animation anim, string clipName, Enum playDirection, Enum enableBeforePlay, Enum disableCondition)
	{
		if (anim == null)
			return null;
		if (!anim.gameObject.activeInHierarchy)
		{
			if (Convert.ToInt32(enableBeforePlay) != 1)
				return null;
			anim.gameObject.SetActive(true);
		}
		AnimationState state = anim[clipName];
		if (state == null)
			return null;
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null)
			aa = anim.gameObject.AddComponent<ActiveAnimation>();
		aa.mAnim = anim;
		aa.mClip = clipName;
		aa.mRunning = true;
		aa.eventReceiver = null;
		aa.callWhenFinished = null;
		anim.Play(clipName);
		state.driven = true;
		return aa;
	}

	// Rewinds the clip to its start.
	public void Reset()
	{
		if (mAnim != null)
			mAnim.Rewind(mClip);
	}

	void Update()
	{
		if (!mRunning || mAnim == null)
			return;
		AnimationState state = mAnim[mClip];
		if (!state.driven)
		{
			mRunning = false;
			return;
		}
		bool playing = mAnim.Advance(state, Time.unscaledDeltaTime * state.speed);
		if (playing && state.time < state.length)
			return;
		mRunning = false;
		state.driven = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
	}
}
