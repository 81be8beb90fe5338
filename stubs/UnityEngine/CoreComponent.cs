// Stand-in for Unity: Component, Behaviour, MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public override string name
        {
            get => (object)m_GameObject != null ? m_GameObject.name : base.name;
            set { if ((object)m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string tag) => m_GameObject.tag == tag;

        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public Component GetComponentInChildren(Type type) => m_GameObject.GetComponentInChildren(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public Component GetComponentInParent(Type type) => m_GameObject.GetComponentInParent(type);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => m_GameObject.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => m_GameObject.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, parameter, options);

        // Called by the host once a frame for each component of an active object (Behaviours only when enabled).
        protected internal virtual void OnHostUpdate() { }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) StubHost.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) => StubHost.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = StubHost.FindMessage(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return r is IEnumerator e ? StubHost.StartCoroutine(this, e, methodName) : null;
        }
        public void StopCoroutine(IEnumerator routine) => StubHost.StopCoroutines(this, c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => StubHost.StopCoroutines(this, c => c == routine);
        // Like Unity, only stops coroutines started by name.
        public void StopCoroutine(string methodName) => StubHost.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => StubHost.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => StubHost.invokes.Add(new StubHost.InvokeCall { owner = this, method = methodName, due = Time.timeD + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StubHost.invokes.Add(new StubHost.InvokeCall { owner = this, method = methodName, due = Time.timeD + time, rate = repeatRate });
        public void CancelInvoke() => StubHost.invokes.RemoveAll(i => (object)i.owner == this);
        public void CancelInvoke(string methodName) => StubHost.invokes.RemoveAll(i => (object)i.owner == this && i.method == methodName);
        public bool IsInvoking() => StubHost.invokes.Exists(i => (object)i.owner == this);
        public bool IsInvoking(string methodName) => StubHost.invokes.Exists(i => (object)i.owner == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame, Poll, Inner }
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Wait wait;
        internal object waitFor;
        internal double resumeAt;
        internal int yieldFrame, yieldStamp;
        internal List<Coroutine> waiters;
        internal Coroutine nested;   // an IEnumerator yielded directly, run as part of this one
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int m_Level, m_Steps;
        internal string m_LevelName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
