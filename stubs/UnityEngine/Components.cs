// Stand-in for Unity's engine: the built-in components and assets as plain holders (no rendering, physics, sound or particles).
using System.Collections.Generic;

namespace UnityEngine
{
    // Records the clip playing; a clip given with AddClip moves on each frame and sends its events, other states stand still.
    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string playing;
        public bool isPlaying { get { return playing != null; } }
        public AnimationState this[string name]
        {
            get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name }; return s; }
        }
        public bool Play() { return Play("default"); }
        /// <summary>
        /// Any name plays and returns true here, even with no clip of that name; Unity returns
        /// false when the animation does not exist.
        /// </summary>
        public bool Play(string animation) { playing = animation; this[animation].normalizedTime = 0; return true; }
        public void Stop() { playing = null; }
        /// <summary>
        /// Switches at once with no blending, so fadeLength is ignored in this stub, unlike Unity,
        /// which fades over that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength) { if (playing == null) Play(animation); return this[animation]; }
        /// <summary>
        /// Empty in this stub, unlike Unity, which applies the current animation state to the
        /// object.
        /// </summary>
        public void Sample() { }
        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; this[newName].length = clip.length; }

        // The playing clip moves on by speed x deltaTime; the events it passes are sent to this object.
        internal void Advance(float dt)
        {
            AnimationState s = playing == null ? null : this[playing];
            if (s == null || s.clip == null) return;
            float from = s.normalizedTime * s.length, to = Mathf.Min(from + s.speed * dt, s.length);
            s.normalizedTime = to / s.length;
            foreach (AnimationEvent e in s.clip.events.ToArray())
                if (e.time > from && e.time <= to) gameObject.SendMessage(e.functionName);
        }
    }

    public sealed class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1, normalizedTime, length = 1;
    }

    public sealed class AnimationClip : Object
    {
        public float length = 1;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) { events.Add(evt); }
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public sealed class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            return keys[keys.Length - 1].value;
        }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public bool isPlaying;
        /// <summary>
        /// No sound is made, and isPlaying stays true until Stop is called; in Unity it turns false
        /// once a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class Renderer : Component
    {
        Material[] mats;
        public bool enabled = true;
        public Material material
        {
            get { if (mats == null || mats.Length == 0) mats = new[] { new Material() }; return mats[0]; }
            set { if (mats == null || mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        // The array itself, so materials[i].SetTexture(...) changes this renderer; a clone gets copies of the materials.
        public Material[] materials { get { if (mats == null) mats = new[] { new Material() }; return mats; } set { mats = value; } }
        internal override void Cloned() { if (mats != null) for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]); }
    }

    public sealed class SkinnedMeshRenderer : Renderer { }

    public sealed class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            textures = new Dictionary<string, Texture>(source.textures);
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : new Vector2(1, 1); }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D() { }
    }

    public sealed class TextAsset : Object
    {
        public string text = "";
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
    }

    public sealed class TextMesh : Component { public string text = ""; }

    public sealed class GUIText : Behaviour
    {
        public string text = "";
        public Material material = new Material();
    }

    public sealed class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 5;
        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (Object.Alive(g) && g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        /// <summary>
        /// Starts at the screen point and points along the world forward axis, unlike Unity, which
        /// casts the ray through this camera's projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
        /// <summary>
        /// Returns the world position unchanged, unlike Unity, which converts it to pixel
        /// coordinates for this camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }

    public class Collider : Component { public bool enabled = true; }
    public sealed class BoxCollider : Collider { }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public float angularDrag = 0.05f;
    }

    // What OnCollisionEnter receives; the host builds it with the other object and the speed of the impact.
    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
        public Collision() { }
        public Collision(GameObject other, Vector3 relativeVelocity) { gameObject = other; this.relativeVelocity = relativeVelocity; }
        public Transform transform { get { return gameObject == null ? null : gameObject.transform; } }
        public Collider collider { get { return gameObject == null ? null : gameObject.collider; } }
    }

    public sealed class ParticleSystem : Component
    {
        public float emissionRate = 10, startLifetime = 5;
        public int maxParticles = 1000;
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class ParticleEmitter : Component
    {
        public bool emit = true;
        public int emitted;
        public void Emit() { emitted++; }
    }

    public sealed class ParticleAnimator : Component { public Color[] colorAnimation; }
}
