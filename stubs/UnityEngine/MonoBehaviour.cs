// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, the base of game scripts (coroutines, Invoke; the messages are sent by EngineHost).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enableSent, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? EngineHost.FindMethod(GetType(), methodName, value != null ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            IEnumerator routine;
            try { routine = (IEnumerator)m.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
            return EngineHost.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.routine == routine); }

        public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }

        public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.methodName == methodName); }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(this, c => true); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }

        public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }

        public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }

        public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
    }
}
