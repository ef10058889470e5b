// A plain stand-in for the game engine, not the engine: cameras, renderers, animators and sounds hold
// their state and draw or play nothing; the renderer is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A perspective camera at its position looking along +z.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, farClipPlane = 1000;
        public int pixelWidth = 1280, pixelHeight = 720;

        public static Camera main
        {
            get
            {
                return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        float HalfHeightAt(float depth) { return depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // Only the offset from the camera's position counts and its rotation is ignored here
            // and in ScreenToWorldPoint, unlike Unity, which maps points through the camera's full
            // view and projection.
            Vector3 d = p - transform.position;
            float h = HalfHeightAt(d.z), w = h * pixelWidth / pixelHeight;
            return new Vector3((d.x / w + 1) * pixelWidth / 2, (d.y / h + 1) * pixelHeight / 2, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = HalfHeightAt(s.z), w = h * pixelWidth / pixelHeight;
            return transform.position + new Vector3((s.x * 2 / pixelWidth - 1) * w, (s.y * 2 / pixelHeight - 1) * h, s.z);
        }
    }

    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class TrailRenderer : Renderer { }

    public class MeshRenderer : Renderer { }

    /// <summary>A blank placeholder with a name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float v) ? v : 0; }
    }

    public class RenderTexture : Object { }

    public static class Graphics
    {
        /// <summary>Draws nothing.</summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) { }
    }

    public struct AnimatorStateInfo
    {
        public float length;
    }

    /// <summary>Remembers its parameters by name; nothing is animated.</summary>
    public class Animator : Behaviour
    {
        public float clipLength = 1;
        [NonSerialized] public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        /// <summary>
        /// The layer is ignored and length is always clipLength, unlike Unity, which reports the
        /// state playing on that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { length = clipLength }; }
    }

    /// <summary>Play records that it played, for the host to show.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void Play() { Engine.played.Add(name + " " + volume.ToString("0.##")); }
    }
}
