// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object (identity, the "destroyed equals null" rule, Destroy, Instantiate, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return (this == null ? "null" : name) + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other) { return other is Object o ? ReferenceEquals(this, o) : other == null && destroyed; }

        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) EngineHost.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        public static Object Instantiate(Object original) { return Clone(original, null, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Anything that is neither a GameObject nor a component is copied field by field
                // without recursion, so arrays, lists and other referenced objects stay shared
                // with the original; Unity instead copies the serialized fields into new
                // instances.
                Object copy = (Object)original.MemberwiseClone();
                copy.instanceId = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            EngineHost.building++;
            try
            {
                root = CloneTree(source, null, map, pairs);
                root.name = source.name + "(Clone)";
                root.transform.localPosition = position ?? source.transform.position;
                root.transform.localRotation = rotation ?? source.transform.rotation;
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            }
            finally { EngineHost.building--; }
            if (root.live) EngineHost.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name);
            go.activeSelfValue = src.activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform, st = src.transform;
            t.AttachTo(parent);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = go.CreateComponent(c.GetType());
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.children.ToArray())
                if (!child.destroyed) CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabledValue = sb.enabledValue;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied, private ones included, unless it is marked
                    // NonSerialized or holds a delegate; Unity copies only public or
                    // SerializeField fields and leaves the others at their initial values.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    object value = f.GetValue(src);
                    if (TryCopyValue(value, map, 0, out object copy)) f.SetValue(dst, copy);
                }
            }
        }

        // 엔진의 직렬화처럼: 값 타입과 string은 그대로, 엔진 객체는 복제된 계층 안의 것이면 복제본으로, 배열·List·Dictionary·[Serializable] 클래스는 새로 만들어 채운다.
        static bool TryCopyValue(object value, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out object mapped)) copy = mapped;
                return true;
            }
            if (value is Delegate || depth > 10) return false;
            // A reference met more than once maps to one copy, so shared objects stay shared in
            // the clone; Unity's serializer gives each such field without SerializeReference its
            // own copy.
            if (map.TryGetValue(value, out object done)) { copy = done; return true; }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array a = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = a;
                for (int i = 0; i < array.Length; i++)
                    if (TryCopyValue(array.GetValue(i), map, depth + 1, out object e)) a.SetValue(e, i);
                copy = a;
                return true;
            }
            // Dictionaries are rebuilt here, while Unity does not serialize them, so a Unity clone
            // gets the field's initial value instead.
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                object c = Activator.CreateInstance(type);
                map[value] = c;
                if (value is IList list)
                {
                    foreach (object item in list)
                        ((IList)c).Add(TryCopyValue(item, map, depth + 1, out object e) ? e : item);
                }
                else
                {
                    foreach (DictionaryEntry entry in (IDictionary)value)
                        ((IDictionary)c)[entry.Key] = TryCopyValue(entry.Value, map, depth + 1, out object e) ? e : entry.Value;
                }
                copy = c;
                return true;
            }
            // A class without the Serializable attribute, or one from the core library, is not
            // copied, and the clone keeps the same reference, where Unity would not carry the
            // field over.
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly) return true;
            object inst = RuntimeHelpers.GetUninitializedObject(type);
            map[value] = inst;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(value);
                    f.SetValue(inst, !f.IsDefined(typeof(NonSerializedAttribute), false) && TryCopyValue(v, map, depth + 1, out object e) ? e : v);
                }
            copy = inst;
            return true;
        }
    }

    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference r) { return (object)r != null; }
    }
}
