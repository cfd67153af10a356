// Stand-in for the Unity engine: UnityEngine.Object with Unity's null semantics, Instantiate as a deep clone,
// deferred Destroy, DontDestroyOnLoad and the scene queries, plus the attributes the scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return id; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Array all = FindObjectsOfType(type);
            return all.Length > 0 ? (Object)all.GetValue(0) : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.active) continue;
                if (type == typeof(GameObject)) { found.Add(go); continue; }
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && c.SelfEnabled) found.Add(c);
            }
            return (Object[])TypedArray(type, found);
        }

        // An array of the asked-for element type, as Unity returns them (callers cast it to T[]).
        internal static Array TypedArray(Type type, IList items)
        {
            Array result = Array.CreateInstance(type, items.Count);
            items.CopyTo(result, 0);
            return result;
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject || original is Component) return Clone(original, null, null);
            if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
            // MemberwiseClone copies the readonly id and the name too, so the copy has the
            // original's GetInstanceID and name; Unity gives a clone a new instance ID and adds
            // "(Clone)" to its name.
            var copy = (Object)original.MemberwiseClone();
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, position, rotation);
        }

        // Clones the whole hierarchy of a GameObject (or of a component's GameObject) with every component,
        // copies the serialized fields and points references inside the hierarchy at the clone.
        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneObject(root, null, map, pairs);
            copy.name = root.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            Engine.AwakeHierarchy(copy);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map,
                                      List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeFlag = source.activeFlag;
            map[source] = go;
            Transform t = go.transform, st = source.transform;
            t.SetParentRaw(parent);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component nc = go.AttachNew(c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.children.ToArray()) CloneObject(child.gameObject, t, map, pairs);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (Type type = from.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                if (script && type == typeof(MonoBehaviour)) break;
                bool engineType = type.Assembly == typeof(Object).Assembly && !script;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    // Private script fields are never copied here, even those that Unity
                    // serializes because they carry SerializeField.
                    if (!engineType && !f.IsPublic) continue;
                    if (!engineType && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool shallow)
        {
            // A null stays null in the copy; Unity's serializer replaces a null array, list or
            // serializable class field of a script with an empty or default instance.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsValueType || value is string || shallow && !(value is Array) && !(value is IList)) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, shallow), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, shallow));
                return copy;
            }
            if (!t.IsSerializable || value is Delegate) return value;
            object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) clone = ctor.Invoke(null);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                    f.SetValue(clone, CopyValue(f.GetValue(value), map, false));
            return clone;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}
