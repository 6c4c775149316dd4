/*
 * Sets the NGUI root's manual height so that the virtual width never exceeds the reference width.
 * A screen wider than the reference gets height = reference width / screen ratio; any other screen
 * gets the reference height. The ratios are read only once, in Awake.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Norreno/UIRatioResizerVerticalCut")]
[ExecuteInEditMode]
public class UIRatioResizerVerticalCut : MonoBehaviour {
	public UIRoot uiRoot;
	public Vector2 referenceRatio;

	private float _referenceRatio, _screenRatio, _invScreenRation;
	private int _refWidth;
		
	void Awake() {
		_referenceRatio = referenceRatio.x / referenceRatio.y;
		_screenRatio = (float)Screen.width / (float)Screen.height;
		_invScreenRation = (float)Screen.height / (float)Screen.width;
		_refWidth = 0;
	}
	
	void Update() {
		if(_screenRatio > _referenceRatio) {
			// Example: a 1024x768 reference on a 1920x1080 screen gives manualHeight 576 and
			// refWidth about 1024.
			uiRoot.manualHeight = (int)(referenceRatio.x * _invScreenRation);
			_refWidth = (int)(uiRoot.manualHeight * _screenRatio);
		}
		else
		{
			uiRoot.manualHeight = (int)referenceRatio.y;
			_refWidth = (int)(uiRoot.manualHeight * _screenRatio);
		}
	}
	
	public int refWidth {get { return _refWidth; }}
	public int refHeight {get { return uiRoot.manualHeight; }}
}
