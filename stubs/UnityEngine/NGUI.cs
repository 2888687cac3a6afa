// Stand-in for NGUI: widgets, labels, popup lists, sliders, event delegates, click listeners and
// colour tweens, with no rendering (a label's printed size counts 10 units a character). A click
// is the OnClick message sent to the object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public void SetAnchor(Transform target)
    {
        leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = target;
    }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
}

public class UISprite : UIWidget
{
}

public class UITexture : UIWidget
{
    public Texture2D mainTexture;
}

public class UILabel : UIWidget
{
    public string text;

    public Vector2 printedSize
    {
        get { return new Vector2(text == null ? 0 : text.Length * 10, 20); }
    }
}

public class UIInput : MonoBehaviour
{
}

public static class EventDelegate
{
    public delegate void Callback();

    public static void Add(List<Callback> list, Callback callback)
    {
        list.Add(callback);
    }

    internal static void Execute(List<Callback> list)
    {
        foreach (var callback in list.ToArray())
            callback();
    }
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<EventDelegate.Callback> onChange = new List<EventDelegate.Callback>();
    private string _value;

    public string value
    {
        get { return _value; }
        set
        {
            if (_value == value)
                return;
            _value = value;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;
    public List<EventDelegate.Callback> onChange = new List<EventDelegate.Callback>();
    public UIWidget foregroundWidget;
    public Transform thumb;
    public int numberOfSteps;
    private float _value;

    protected void Awake()
    {
        foregroundWidget = transform.Find("Foreground").GetComponent<UISprite>();
        thumb = transform.Find("Thumb");
    }

    public float value
    {
        get { return _value; }
        // NGUI clamps the value to 0..1 and moves the foreground and thumb. This stub only snaps
        // it to steps, with no clamp: with 5 steps, 0.3 becomes 0.25.
        set
        {
            var steps = numberOfSteps - 1;
            var snapped = steps > 0 ? (float)Math.Round(value * steps) / steps : value;
            if (snapped == _value)
                return;
            _value = snapped;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}

public class UISlider : UIProgressBar
{
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }

    private void OnClick()
    {
        if (onClick != null)
            onClick(gameObject);
    }
}

public class TweenColor : MonoBehaviour
{
    public Color from = Color.white;
    public Color to = Color.white;

    public void ResetToBeginning()
    {
        GetComponent<UIWidget>().color = from;
    }

    /// <summary>
    /// NGUI's tween animates the colour over its duration; this stub sets the end colour at once.
    /// </summary>
    public void Play(bool forward)
    {
        GetComponent<UIWidget>().color = forward ? to : from;
    }
}
