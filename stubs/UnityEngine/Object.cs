// Stand-in for Unity's Object base class, Instantiate and Destroy (UnityEngine.dll): see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        internal static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            if (!Dead(obj) && !Engine.pendingDestroy.Contains(obj)) Engine.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, true);

        // Clones the GameObject subtree; references into the subtree are remapped to the clones.
        static T Clone<T>(T original, Transform parent, bool hasParent) where T : Object
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (Dead(src)) throw new ArgumentException("Instantiate: the original is null or not a GameObject or Component");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Transform t) ((Transform)pair.Value).CopyFrom(t);
                else if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, true);
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledField = b.enabledField;
            }
            if (hasParent) root.transform.SetParent(parent, false);
            else root.transform.localPosition = src.transform.position;
            root.SetActive(src.activeSelf);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name, false, s.transform.GetType());
            g.tag = s.tag;
            map[s] = g;
            map[s.transform] = g.transform;
            if (parent != null)
            {
                g.transform.SetParent(parent, false);
                g.active = s.activeSelf;
            }
            foreach (var c in s.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in s.transform.children.ToArray()) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        internal static bool IsBase(Type t) =>
            t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        // What Unity's serializer keeps: public or [SerializeField] instance fields, not readonly or [NonSerialized].
        internal static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(string)
            && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

        // Components of the engine stand-in copy their whole state (as Unity's built-in components do);
        // game types copy their serialized fields.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, bool component)
        {
            for (var t = src.GetType(); !IsBase(t); t = t.BaseType)
            {
                bool all = component && t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((all ? !f.IsInitOnly : Serialized(f)) && TryCopy(f.GetValue(src), f.FieldType, map, out object v))
                        f.SetValue(dst, v);
            }
        }

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = value;
            // Structs are copied whole here, non-serialized fields included, unlike Unity, whose
            // clone gets only a struct's serialized fields.
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o) { result = Remap(o, map); return true; }
            if (value is Array a && a.Rank == 1)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Element(a.GetValue(i), map), i);
                result = copy;
                return true;
            }
            if (IsList(value.GetType()))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var e in (IList)value) copy.Add(Element(e, map));
                result = copy;
                return true;
            }
            if (IsSerializableClass(value.GetType()))
            {
                result = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, result, map, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Array and list elements that are [Serializable] class instances are shared with the
        /// original here, unlike Unity, which gives the clone its own copies of them.
        /// </summary>
        static object Element(object e, Dictionary<Object, Object> map) => e is Object o ? Remap(o, map) : e;
        static Object Remap(Object o, Dictionary<Object, Object> map) => map.TryGetValue(o, out var c) ? c : o;
    }
}
