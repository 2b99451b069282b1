// Stand-in for UnityEngine.MonoBehaviour: messages by reflection, coroutines and Invoke by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledSent, started;

        // Brings the messages up to date with the object's activation and `enabled`.
        internal void Sync()
        {
            if (destroyed || _go == null) return;
            bool inHierarchy = _go.activeInHierarchy;
            if (inHierarchy && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                if (destroyed || _go == null) return;
                inHierarchy = _go.activeInHierarchy;
            }
            bool want = inHierarchy && enabled;
            if (want && !enabledSent)
            {
                enabledSent = true;
                Messages.Send(this, "OnEnable");
                if (!started) EngineLoop.QueueStart(this);
            }
            else if (!want && enabledSent)
            {
                enabledSent = false;
                if (!inHierarchy) StopAllCoroutines();
                Messages.Send(this, "OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (_go == null || !_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(c);
            c.Run();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.coroutines)
                if (c.owner == this && c.Runs(routine)) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.coroutines)
                if (c.owner == this) c.done = true;
        }

        public void Invoke(string methodName, float time) => EngineLoop.invokes.Add(new InvokeCall(this, methodName, time, -1));

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineLoop.invokes.Add(new InvokeCall(this, methodName, time, repeatRate));

        public void CancelInvoke()
        {
            foreach (InvokeCall i in EngineLoop.invokes)
                if (i.owner == this) i.cancelled = true;
        }

        public void CancelInvoke(string methodName)
        {
            foreach (InvokeCall i in EngineLoop.invokes)
                if (i.owner == this && i.method == methodName) i.cancelled = true;
        }

        public bool IsInvoking(string methodName) =>
            EngineLoop.invokes.Exists(i => i.owner == this && i.method == methodName && !i.cancelled);
    }

    internal sealed class InvokeCall
    {
        internal readonly MonoBehaviour owner;
        internal readonly string method;
        internal readonly float repeat;
        internal float at;
        internal bool cancelled;

        internal InvokeCall(MonoBehaviour owner, string method, float delay, float repeat)
        {
            this.owner = owner;
            this.method = method;
            this.repeat = repeat;
            at = Time.time + delay;
        }
    }

    // Finds a message method by name on the most derived class that declares it, whatever its access.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
            cache[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null) return;
            Call(target, m, args);
        }

        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
