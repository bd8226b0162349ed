// Stand-in for the NGUI UI kit's widgets: labels, sprites, textures, grid, popup list, slider (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
    // The alpha seen on screen: the widget's own times every AnimatedAlpha above it.
    public float finalAlpha
    {
        get
        {
            float a = alpha;
            for (Transform t = transform; t != null; t = t.parent)
            {
                AnimatedAlpha aa = t.GetComponent<AnimatedAlpha>();
                if (aa != null) a *= aa.alpha;
            }
            return a;
        }
    }
    /// <summary>
    /// Empty here, whereas NGUI resizes the widget to the native size of its sprite, texture or
    /// text.
    /// </summary>
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 20;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class AnimatedAlpha : MonoBehaviour
{
    public float alpha = 1f;
}

public class UICamera : MonoBehaviour { }

public class UIDragDropItem : MonoBehaviour { }

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 100f;

    // Lays the active children one under another.
    public void Reposition()
    {
        int n = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            // NGUI's grid can also sort its children and lay them out horizontally; this one only
            // stacks them by cellHeight.
            if (t.gameObject.activeSelf) t.localPosition = new Vector3(0f, -cellHeight * n++, 0f);
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public GameObject eventReceiver;
    public string functionName;
    string mValue;

    public string value
    {
        get { return mValue; }
        set
        {
            bool changed = mValue != value;
            mValue = value;
            current = this;
            if (changed && eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName);
        }
    }
}
