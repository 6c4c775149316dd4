// Stand-in for the NGUI widgets the game uses. Widgets keep their values (text, sprite, fill,
// colour, alpha, depth, size, texture); nothing is drawn. The start reads them to print the screen.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mDepth;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = Mathf.Clamp01(value); }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { mWidth = System.Math.Max(2, value); } }
	public int height { get { return mHeight; } set { mHeight = System.Math.Max(2, value); } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = string.Empty;

	// Host-facing: the font the label is drawn with (a reference font follows its replacement).
	public UIFont font;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = string.Empty;
	[SerializeField] float mFillAmount = 1f;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? string.Empty; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

// A panel's alpha fades everything below it (UI animations animate it).
public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIFont : MonoBehaviour
{
	[SerializeField] UIFont mReplacement;

	public UIFont replacement { get { return mReplacement; } set { mReplacement = value; } }

	// Host-facing: the font a label using this one ends up drawn with.
	public UIFont resolved
	{
		get
		{
			UIFont f = this;
			for (int i = 0; i < 8 && f.mReplacement != null; i++)
				f = f.mReplacement;
			return f;
		}
	}
}

// Lays its children out top to bottom, one cell apart, in the order of their names.
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 100f;

	public void Reposition()
	{
		transform.OrderChildrenByName();
		int row = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
				continue;
			Vector3 p = child.localPosition;
			child.localPosition = new Vector3(0f, -row * cellHeight, p.z);
			row++;
		}
	}
}

// Scrolls its content; ResetPosition scrolls back to where it started.
public class UIScrollView : MonoBehaviour
{
	Vector3 _start;
	bool _hasStart;

	void Awake()
	{
		_start = transform.localPosition;
		_hasStart = true;
	}

	public void ResetPosition()
	{
		if (_hasStart)
			transform.localPosition = _start;
	}
}

public class UICamera : MonoBehaviour
{
	// The camera that draws the UI: the one beside the first UICamera in the scene.
	public static Camera mainCamera
	{
		get
		{
			UICamera ui = Object.FindObjectOfType(typeof(UICamera)) as UICamera;
			return ui != null ? ui.GetComponent<Camera>() : null;
		}
	}
}

public static class NGUITools
{
	static AudioSource _source;

	// Plays a clip once through a source kept for UI sounds.
	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip == null || volume <= 0.01f)
			return null;
		if (_source == null)
		{
			GameObject go = new GameObject("NGUI Sounds");
			Object.DontDestroyOnLoad(go);
			_source = go.AddComponent<AudioSource>();
		}
		_source.volume = volume;
		_source.PlayOneShot(clip);
		return _source;
	}
}
