// Stand-in for NGUI 2.x widgets (UIWidget, UILabel, UISprite, UIFilledSprite, UITexture, UIFont, UIAtlas, UIPanel): they keep their values, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mDepth;
	[SerializeField] Material mMat;
	[SerializeField] Texture mTex;
	UIPanel mPanel;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual Material material { get { return mMat; } set { mMat = value; } }
	public virtual Texture mainTexture
	{
		get { return mTex != null ? mTex : (mMat != null ? mMat.mainTexture : null); }
		set { mTex = value; }
	}

	public UIPanel panel { get { return mPanel != null ? mPanel : CreatePanel(); } }

	/// <summary>Finds the panel in the parents, or adds one to the root as NGUI does.</summary>
	public UIPanel CreatePanel()
	{
		if (mPanel == null) mPanel = UIPanel.Find(transform);
		return mPanel;
	}

	/// <summary>
	/// MakePixelPerfect and MarkAsChanged do nothing here. In NGUI, MakePixelPerfect snaps the
	/// widget's size and position to whole pixels, and MarkAsChanged flags the widget to be
	/// rebuilt; here a widget's scale and position stay as they are.
	/// </summary>
	public virtual void MakePixelPerfect() { }
	public virtual void MarkAsChanged() { }
	public void MarkAsChangedLite() { }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] UIFont mFont;
	[SerializeField] Color mEffectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont font { get { return mFont; } set { mFont = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UIFilledSprite : UISprite { }

public class UITexture : UIWidget { }

public class UIFont : MonoBehaviour { }

public class UIAtlas : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	[SerializeField] Vector4 mClipRange;

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }

	/// <summary>The panel on the transform or its nearest parent; if none, one is added to the root.</summary>
	public static UIPanel Find(Transform trans)
	{
		Transform origin = trans;
		UIPanel panel = null;
		while (trans != null)
		{
			panel = trans.GetComponent<UIPanel>();
			if (panel != null || trans.parent == null) break;
			trans = trans.parent;
		}
		if (panel == null && trans != origin) panel = trans.gameObject.AddComponent<UIPanel>();
		return panel;
	}
}
