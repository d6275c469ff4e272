// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, tags, lookup by name and tag, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Component.pendingOwner = this;
            transform = new Transform();
            components_Add(transform);
            EngineHost.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        void components_Add(Component c) { c.gameObject = this; components.Add(c); }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string can be set as a tag in this stub; Unity throws a UnityException when the tag
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// This stub stores any int; Unity accepts only layers 0 to 31 and logs an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        // 씬 안에서 활성인 것만 메시지(Awake, Update …)와 코루틴을 받는다; 프리팹(에셋) 계층은 받지 않는다.
        internal bool live => activeInHierarchy && !transform.root.gameObject.isAsset;

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            bool was = live;
            activeSelfValue = value;
            bool now = live;
            if (!was && now) EngineHost.Activate(this);
            else if (was && !now) EngineHost.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added.");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in req.types)
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = CreateComponent(componentType);
            if (c is MonoBehaviour mb && EngineHost.building == 0 && live) EngineHost.Wake(mb);
            return c;
        }

        internal Component CreateComponent(Type type)
        {
            Component.pendingOwner = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (System.Reflection.TargetInvocationException e) { Component.pendingOwner = null; throw e.InnerException; }
            components_Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                for (Type t = c.GetType(); t != null && !c.destroyed; t = t.BaseType)
                    if (t.Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>() { return Collect<T>(this, false, false, false); }

        public Component[] GetComponents(Type type) { return Collect(this, type, false, false, false); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return Collect<T>(this, true, false, includeInactive).FirstOrDefault(); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return Collect(this, type, true, false, includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(this, true, false, includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(this, type, true, false, includeInactive); }

        public T GetComponentInParent<T>() { return Collect<T>(this, false, true, false).FirstOrDefault(); }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Collect<T>(this, false, true, includeInactive); }

        static T[] Collect<T>(GameObject go, bool children, bool parents, bool includeInactive)
        {
            return Collect(go, typeof(T), children, parents, includeInactive).Cast<object>().Select(c => (T)c).ToArray();
        }

        static Component[] Collect(GameObject go, Type type, bool children, bool parents, bool includeInactive)
        {
            var list = new List<Component>();
            if (children) Walk(go, type, includeInactive, list);
            else if (parents)
            {
                for (Transform t = go.transform; t != null; t = t.parent)
                    if (includeInactive || t.gameObject.activeInHierarchy) AddMatches(t.gameObject, type, list);
            }
            else AddMatches(go, type, list);
            return list.ToArray();
        }

        static void Walk(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            AddMatches(go, type, list);
            foreach (Transform child in go.transform.children.ToArray()) if (!child.destroyed) Walk(child.gameObject, type, includeInactive, list);
        }

        static void AddMatches(GameObject go, Type type, List<Component> list)
        {
            foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Transform t in Collect(this, typeof(Transform), true, false, false)) received |= t.gameObject.Deliver(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent) received |= t.gameObject.Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // 활성 오브젝트의 모든 MonoBehaviour(비활성화된 것 포함)에서 이름이 같은 메서드를 부른다.
        bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                received |= EngineHost.Invoke(mb, methodName, value, true);
            }
            return received;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go.transform.parent != null)) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        /// <summary>
        /// In this stub, a tag that is not defined matches nothing and gives an empty array; Unity
        /// throws a UnityException for such a tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return EngineHost.SceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }
}
