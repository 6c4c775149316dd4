/*
 * Base for the screens UIManager switches between. Enabling or disabling a screen toggles its
 * additionalObjects with it, and the virtual hooks run around the open and close animations. The
 * "Open" and "Close" clips report their end to UIManager by message name.
 */
using UnityEngine;

public class UIState : MonoBehaviour {

	public GameObject[] additionalObjects;

	void OnEnable() {
		SetAdditionalObjects(true);
	}

	void OnDisable() {
		SetAdditionalObjects(false);
	}

	void SetAdditionalObjects(bool to) {
		foreach(GameObject o in additionalObjects) {
			o.SetActive(to);
		}
	}

	public virtual void OnOpening(){}

	public virtual void OnOpen(){}

	public virtual void OnClosing(){}
	
	public virtual void OnClosed(){}

	public virtual void PlayOpenAnimation(){
		PlayAnimation("Open", "OnOpenAnimationEnded");
	}
	
	public virtual void PlayCloseAnimation(){
		PlayAnimation("Close", "OnCloseAnimationEnded");
	}

	protected void ButtonOnLowMemory(System.Action callback) {
		if(!InGameQualityManager.lowMemoryDevice) {
			callback();
		}
		else {
			// On low-memory devices the callback is handed to the change-environment screen, which
			// is opened through UIManager, instead of running now.
			UIManager.instance.changeEnvironmentUIState.actionToDoAfterLoading = callback;
			UIManager.instance.currentState = UIManager.instance.changeEnvironmentUIState;
		}
	}

	protected void PlayAnimation(string clipName, string callbackName) {
		Animation a = GetComponentInChildren<Animation>();
		PlayAnimation(a, clipName, callbackName);
	}
	
	protected void PlayAnimation(Animation target, string clipName, string callbackName){
		if(target != null){
			ActiveAnimation ac = ActiveAnimation.Play(target, clipName,
		                            AnimationOrTween.Direction.Forward, 
		                            AnimationOrTween.EnableCondition.DoNothing, 
		                            AnimationOrTween.DisableCondition.DoNotDisable);
			// Without an Animation in the children, or when Play returns null, no end message is
			// set up, so UIManager is not told that the transition ended.
			if(ac == null) {
				return;
			}
			ac.Reset();
			ac.eventReceiver = UIManager.instance.gameObject;
			ac.callWhenFinished = callbackName;
		}
	}
}
