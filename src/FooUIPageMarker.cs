/*
 * Builds one background and one highlight marker per page from template sprites and centers the
 * row on this object. SetPage then lights the highlight of a single page. Create must run before
 * SetPage, which reads the arrays Create fills.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Norreno/Interaction/Page Marker")]
public class FooUIPageMarker : MonoBehaviour
{
	public UISprite backgroundMarker;
	public UISprite highlightMarker;
	public float markerDistance = 20f;
	
	// Copy of prefabs instanciated when calling OnBuild
	private GameObject[] mBackgroundArray;
	private GameObject[] mHighlightArray;
	
	private UILabel _label;
	
	public AudioClip changePageAudio;
	
	public void Create(int pageNumbers)
	{
		mBackgroundArray = new GameObject[pageNumbers];
		mHighlightArray = new GameObject[pageNumbers];
		
		UIWidget uiWidget;
		Vector3 prefabScale;
		
		float markerSpreadLength = 0;
		for(uint page=0; page < pageNumbers; ++page)
		{
			prefabScale = this.backgroundMarker.transform.localScale;
			uiWidget = ((GameObject)GameObject.Instantiate(backgroundMarker.gameObject)).GetComponent<UISprite>();
			uiWidget.transform.parent = this.transform;
			// Markers start at multiples of markerDistance from the origin and are centered in the
			// second loop.
			uiWidget.transform.localPosition = new Vector3(page * this.markerDistance, 0f, 0f);
			uiWidget.transform.localScale = prefabScale;
			uiWidget.enabled = true;
			uiWidget.depth = 0;
			mBackgroundArray[page] = uiWidget.gameObject;
			
			
			// highlight
			prefabScale = this.highlightMarker.transform.localScale;
			uiWidget = ((GameObject)GameObject.Instantiate(highlightMarker.gameObject)).GetComponent<UISprite>();
			uiWidget.transform.parent = this.transform;
			uiWidget.transform.localPosition = new Vector3(page * this.markerDistance, 0f, 0f);
			uiWidget.transform.localScale = prefabScale;
			// Highlights start hidden and draw above the backgrounds because of their higher
			// depth.
			uiWidget.enabled = false;
			uiWidget.depth = 1;
			mHighlightArray[page] = uiWidget.gameObject;
			
			markerSpreadLength += this.markerDistance;
		}
		
		for(uint page=0; page < pageNumbers; ++page)
		{
			// Shifts every marker left by half the row length minus half a step. For example, 3
			// pages at distance 20 sit at 0, 20 and 40; the shift is 30 - 10 = 20, giving -20, 0
			// and 20.
			mBackgroundArray[page].transform.localPosition = new Vector3(mBackgroundArray[page].transform.localPosition.x - (markerSpreadLength/2f - this.markerDistance/2f), mBackgroundArray[page].transform.localPosition.y, mBackgroundArray[page].transform.localPosition.z);
			mHighlightArray[page].transform.localPosition = new Vector3(mHighlightArray[page].transform.localPosition.x - (markerSpreadLength/2f - this.markerDistance/2f), mHighlightArray[page].transform.localPosition.y, mHighlightArray[page].transform.localPosition.z);
		}

		this._label = this.GetComponentInChildren<UILabel>();
	}
	
	public void SetPage(int page, bool noSound = false)
	{
		if(!noSound)
			NGUITools.PlaySound(this.changePageAudio, GameData.instance.soundVolume);
		
		for(uint i=0; i < mBackgroundArray.Length; ++i)
		{
			// Only the matching index is enabled; a page outside the range leaves every highlight
			// off.
			if(i == page)
			{
				mHighlightArray[i].GetComponent<UISprite>().enabled = true;
			}
			else
			{
				mHighlightArray[i].GetComponent<UISprite>().enabled = false;
			}
		}
	}

    public void SetLabel(string text)
	{
        // Does nothing when Create found no child label.
        if(this._label != null) {
        this._label.text = Localization.Get(text);
    }
}
}
