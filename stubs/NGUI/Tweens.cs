// Stand-in for the NGUI UI kit's tweens: position, scale, rotation, colour and alpha moved over time in Update.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public Method method = Method.Linear;
    public float duration;
    float elapsed;

    protected static T Get<T>(GameObject go) where T : UITweener
    {
        T t = go.GetComponent<T>();
        if (!t) t = go.AddComponent<T>();
        return t;
    }

    protected void Play(float seconds)
    {
        duration = seconds;
        elapsed = 0f;
        enabled = true;
        if (seconds <= 0f) Finish();
    }

    void Finish()
    {
        Sample(1f, true);
        enabled = false;
    }

    void Update()
    {
        // Uses the scaled Time.deltaTime, so tweens stop while Time.timeScale is 0, unlike NGUI's
        // tweens, which ignore time scale by default.
        elapsed += Time.deltaTime;
        // Reaching the end only disables the tween here, whereas NGUI also offers loop and
        // ping-pong styles, a start delay and finish callbacks.
        if (elapsed >= duration) Finish();
        else Sample(Ease(elapsed / duration), false);
    }

    float Ease(float f)
    {
        switch (method)
        {
            case Method.EaseIn: return f * f;
            case Method.EaseOut: return 1f - (1f - f) * (1f - f);
            case Method.EaseInOut: return f < 0.5f ? 2f * f * f : 1f - 2f * (1f - f) * (1f - f);
            case Method.BounceIn: return 1f - Bounce(1f - f);
            case Method.BounceOut: return Bounce(f);
        }
        return f;
    }

    static float Bounce(float f)
    {
        if (f < 1f / 2.75f) return 7.5625f * f * f;
        if (f < 2f / 2.75f) { f -= 1.5f / 2.75f; return 7.5625f * f * f + 0.75f; }
        if (f < 2.5f / 2.75f) { f -= 2.25f / 2.75f; return 7.5625f * f * f + 0.9375f; }
        f -= 2.625f / 2.75f;
        return 7.5625f * f * f + 0.984375f;
    }

    // f is the eased progress; done asks for the exact target.
    protected abstract void Sample(float f, bool done);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition t = Get<TweenPosition>(go);
        t.from = go.transform.localPosition;
        t.to = pos;
        t.Play(duration);
        return t;
    }

    protected override void Sample(float f, bool done) { transform.localPosition = done ? to : Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from, to;

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale t = Get<TweenScale>(go);
        t.from = go.transform.localScale;
        t.to = scale;
        t.Play(duration);
        return t;
    }

    protected override void Sample(float f, bool done) { transform.localScale = done ? to : Vector3.Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;

    public static TweenRotation Begin(GameObject go, float duration, Vector3 euler)
    {
        TweenRotation t = Get<TweenRotation>(go);
        t.from = go.transform.localRotation.eulerAngles;
        t.to = euler;
        t.Play(duration);
        return t;
    }

    protected override void Sample(float f, bool done)
    {
        transform.localRotation = done ? Quaternion.Euler(to) : Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), f);
    }
}

public class TweenColor : UITweener
{
    public Color from, to;

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor t = Get<TweenColor>(go);
        UIWidget w = go.GetComponent<UIWidget>();
        t.from = w != null ? w.color : color;
        t.to = color;
        t.Play(duration);
        return t;
    }

    protected override void Sample(float f, bool done)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.color = done ? to : Color.Lerp(from, to, f);
    }
}

public class TweenAlpha : UITweener
{
    public float from, to;

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha t = Get<TweenAlpha>(go);
        UIWidget w = go.GetComponent<UIWidget>();
        AnimatedAlpha aa = go.GetComponent<AnimatedAlpha>();
        t.from = w != null ? w.alpha : aa != null ? aa.alpha : alpha;
        t.to = alpha;
        t.Play(duration);
        return t;
    }

    protected override void Sample(float f, bool done)
    {
        float a = done ? to : Mathf.Lerp(from, to, f);
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = a;
        AnimatedAlpha aa = GetComponent<AnimatedAlpha>();
        if (aa != null) aa.alpha = a;
    }
}
