// Stand-in for the Unity engine: textures, materials, renderers, cameras, text and GUI elements, animation,
// particle emitters, gizmos and WWW, as data holders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Font : Object { }

    // A material is a table of shader properties; HasProperty answers for the names set or declared at creation.
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>
        /// Unity builds a material from a shader; here the names passed in stand for that shader's
        /// properties, each starting with no value.
        /// </summary>
        public Material(params string[] propertyNames) { foreach (string p in propertyNames) properties[p] = null; }
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
            mainTextureOffset = source.mainTextureOffset;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get; set; }

        public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
        public Color GetColor(string propertyName)
        {
            if (properties.TryGetValue(propertyName, out object v) && v is Color c) return c;
            return propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
        }
        public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
        public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }
    }

    // `material` hands out a copy owned by this renderer on first read (Unity semantics); a clone copies again.
    public class Renderer : Component
    {
        Material shared;
        [NonSerialized] bool ownsMaterial;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial
        {
            get { return shared; }
            set { ownsMaterial = ownsMaterial && ReferenceEquals(value, shared); shared = value; }
        }
        public Material material
        {
            get
            {
                if (!ownsMaterial && !ReferenceEquals(shared, null))
                {
                    shared = new Material(shared) { name = shared.name + " (Instance)" };
                    ownsMaterial = true;
                }
                return shared;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public float fieldOfView { get; set; } = 60f;
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
    }

    // Plays for one second of game time, counted from the first time isPlaying is read.
    public class Animation : Behaviour
    {
        [NonSerialized] float playStart = -1f;

        public bool isPlaying
        {
            get
            {
                if (playStart < 0f) playStart = Time.time;
                return Time.time < playStart + 1f;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class GUIElement : Behaviour { }

    public class GUIText : GUIElement
    {
        Material fontMaterial;

        public Material material
        {
            get { if (ReferenceEquals(fontMaterial, null)) fontMaterial = new Material("_Color"); return fontMaterial; }
            set { fontMaterial = value; }
        }
        public string text { get; set; } = "";
    }

    public class GUITexture : GUIElement
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }
    }

    public struct Particle
    {
        public Vector3 position { get; set; }
        public Vector3 velocity { get; set; }
    }

    // Emit(n) adds n particles at the emitter's position with zero velocity; nothing moves or expires them.
    public class ParticleEmitter : Component
    {
        [NonSerialized] Particle[] live = new Particle[0];

        public bool emit { get; set; } = true;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public float maxEnergy { get; set; } = 3f;
        public Vector3 rndVelocity { get; set; }
        public Particle[] particles
        {
            get { return (Particle[])live.Clone(); }
            set { live = value == null ? new Particle[0] : (Particle[])value.Clone(); }
        }

        public void Emit(int count)
        {
            if (count <= 0) return;
            int old = live.Length;
            Array.Resize(ref live, old + count);
            for (int i = old; i < live.Length; i++) live[i] = new Particle { position = transform.position };
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Draws nothing; Unity draws the wire box in the Scene view while gizmos are shown.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    // Only yielded in dead code (AyUtil.SendWWW, which nothing calls).
    public sealed class WWW
    {
    }
}
