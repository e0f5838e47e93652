// Stand-in for Unity's built-in components and modules that the scripts call: 2D physics bodies and
// colliders, sprites, the animator, audio, video, UI images, events and scene loading. Nothing is
// drawn or heard: renderers keep their values, every animation clip is 1 s long, and audio and
// video only keep time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        // Mass 1, so an impulse adds itself to the velocity.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * Host.FrameTime;
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Vector2 center => (Vector2)transform.position + offset;

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb) return Vector2.Distance(ca.center, cb.center) < ca.radius + cb.radius;
            if (a is BoxCollider2D ba && b is BoxCollider2D bb)
                return Math.Abs(ba.center.x - bb.center.x) < (ba.size.x + bb.size.x) / 2 && Math.Abs(ba.center.y - bb.center.y) < (ba.size.y + bb.size.y) / 2;
            var box = a as BoxCollider2D ?? (BoxCollider2D)b;
            var circle = a as CircleCollider2D ?? (CircleCollider2D)b;
            Vector2 c = circle.center, min = box.center - box.size / 2, max = box.center + box.size / 2;
            var nearest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            return Vector2.Distance(c, nearest) < circle.radius;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public string sortingLayerName = "Default";
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        internal string state, next;
        float time;

        // Takes effect at the next advance; playing the current state changes nothing.
        public void Play(string stateName) => next = stateName == state ? null : stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = time };

        internal void Advance()
        {
            if (next != null) { state = next; next = null; time = 0; }
            else time += Time.deltaTime;
        }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        bool playing;
        float left;

        public bool isPlaying => playing;
        public void Play() { playing = true; left = clip is null ? 0 : clip.length; }
        public void Stop() => playing = false;

        // Unscaled time: pausing does not hold sound.
        internal void Advance()
        {
            if (playing && !loop && (left -= Host.FrameTime) <= 0) playing = false;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out var v) ? v : 0f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}

namespace UnityEngine.UIElements
{
    // Only named in using lines.
    public class VisualElement { }
}

namespace UnityEngine.Rendering
{
    // Only named in using lines.
    public enum ShadowCastingMode { Off }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame.
        public static void LoadScene(string sceneName) => Host.sceneToLoad = sceneName;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length = 2;
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public VideoClip clip;
        public bool isLooping;
        internal double time;
        bool ended;

        // Plays from the scene's start in unscaled time.
        internal void Advance()
        {
            if (ended || clip is null) return;
            time += Host.FrameTime;
            if (time < clip.length) return;
            if (isLooping) time -= clip.length; else ended = true;
            loopPointReached?.Invoke(this);
        }
    }
}
