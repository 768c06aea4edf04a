// A plain stand-in for the Unity engine: rendering placeholders. They draw nothing; what is set is kept and given back.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string property, Color value) => colors[property] = value;

        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] points) => System.Array.Copy(points, positions, System.Math.Min(points.Length, positions.Length));
    }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
        public float time = 5;
    }

    public class ParticleSystem : Component
    {
        float rate = 10;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public EmissionModule emission => new EmissionModule(this);

        // Writes through to its system, as Unity's module does
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) => this.system = system;

            public float rateOverTime
            {
                get { return system.rate; }
                set { system.rate = value; }
            }
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static bool fog;
    }

    public class TextAsset : Object
    {
        public string text = "";
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    // Plays a one-second placeholder clip: normalized time advances with scaled time
    public class Animator : Behaviour
    {
        float normalizedTime;

        /// <summary>
        /// The state name and layer are ignored; only the time is set, whereas Unity switches to
        /// the named state.
        /// </summary>
        public void Play(string stateName, int layer, float time) => normalizedTime = time;

        public void Update(float deltaTime) => normalizedTime += deltaTime;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { normalizedTime = normalizedTime };

        internal static void Advance(float dt)
        {
            foreach (Animator a in Engine.Find(typeof(Animator), false).Cast<Animator>())
            {
                if (a.enabled) a.Update(dt);
            }
        }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        readonly List<Keyframe> keyList = new List<Keyframe>();

        public int AddKey(float time, float value)
        {
            // A key at a time already used is inserted after it, where Unity refuses it and
            // returns -1.
            int i = keyList.FindIndex(k => k.time > time);
            if (i < 0) i = keyList.Count;
            keyList.Insert(i, new Keyframe(time, value));
            return i;
        }

        // Interpolates between keys and holds the end values outside them
        public float Evaluate(float time)
        {
            if (keyList.Count == 0) return 0;
            if (time <= keyList[0].time) return keyList[0].value;
            for (int i = 1; i < keyList.Count; i++)
            {
                Keyframe a = keyList[i - 1], b = keyList[i];
                // Values between keys follow a straight line here, while Unity follows the keys'
                // tangents.
                if (time <= b.time) return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
            return keyList[keyList.Count - 1].value;
        }
    }
}
