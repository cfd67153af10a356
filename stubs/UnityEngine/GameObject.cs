// Stand-in for the Unity engine: GameObject with its components, tags, layers and Unity 3 activation
// (`active` is per object; SetActiveRecursively sets the subtree).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool keepOnLoad;
        internal bool isAsset;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.AssetMode;
            components.Add(new Transform { owner = this });
            if (!isAsset) Engine.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }

        // Live: in the scene, not destroyed and active (Unity 3: the object's own flag only).
        internal bool Live { get { return !destroyed && !isAsset && activeFlag; } }

        public bool active
        {
            get { return activeFlag && !destroyed; }
            set
            {
                if (activeFlag == value) return;
                activeFlag = value;
                if (isAsset || destroyed) return;
                if (value) Engine.Activate(this);
                else Engine.Deactivate(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }

        internal Component AttachNew(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            // As in Unity, the MonoBehaviour base class itself is no script that can be added.
            if (type == typeof(MonoBehaviour)) { Debug.LogError("AddComponent asking for invalid component type"); return null; }
            // Any type is attached as asked here, including a second Transform, which Unity
            // refuses to add to an object that already has one.
            Component c = AttachNew(type);
            Engine.Awaken(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(type, includeInactive, found);
            return (Component[])TypedArray(type, found);
        }

        public T[] GetComponentsInChildren<T>() where T : Component { return (T[])GetComponentsInChildren(typeof(T), false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return (T[])GetComponentsInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type, false);
            return all.Length > 0 ? all[0] : null;
        }

        public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

        void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !active) return;
            foreach (Component c in components) if (type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in transform.children) child.gameObject.Collect(type, includeInactive, found);
        }

        /// <summary>
        /// Names are compared whole in this stub, while Unity reads a name that contains a slash as
        /// a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.SceneObjects())
                if (go.active && go.name == name) return go;
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from
        /// FindGameObjectWithTag, while Unity throws a UnityException for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(go => go.active && go.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }
    }
}
