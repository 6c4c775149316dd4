/*
 * Shows only the tab at the current index and hides the rest, cycling with wrap-around or jumping
 * to a given Tab.
 */
using UnityEngine;

public class Tab : MonoBehaviour{
	public Tabs master;
}

public class Tabs : MonoBehaviour {
	public UIPanel panel;
	public Tab[] tabs;
	
	private int tabIndex = 0;
	private bool initialized = false;
	
	void Init() {
		if(initialized) { return; }
		initialized = true;
		tabIndex = 0;
		UpdateTab();
	}
	void Awake() {
		Init();
	}

	private void Next() {
		if( (++tabIndex) >= tabs.Length ) {
			tabIndex = 0;
		}
		UpdateTab();
	}
	private void Prev() {
		if( (--tabIndex) < 0 ) {
			tabIndex = tabs.Length-1;
		}
		UpdateTab();
	}

	public void ShowTab(Tab show) {
		// Init is guarded, so ShowTab works even when it is called before this object's Awake has
		// run; a Tab not in the array changes nothing.
		Init();
		for(int i=0; i<tabs.Length; i++) {
			if(tabs[i] == show){
				UpdateTab(i);
				break;
			}
		}
	}
	
	
	private void UpdateTab(int to=-1) {
		if(to >= 0) {
			tabIndex = to;
		}
		for(int i=0; i<tabs.Length; i++) {
			tabs[i].gameObject.SetActive(i==tabIndex);
		}
	}
} // END class
