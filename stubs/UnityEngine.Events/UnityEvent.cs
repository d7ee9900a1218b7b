// Stand-in for Unity's UnityEvent family: runtime listeners, and persistent calls (a target object and a method
// name, as a scene file binds a button) that Instantiate points at the copies and that tools can list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Object target;
            public string methodName;
            public object[] arguments;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        /// <summary>Binds a public method of a scene object, as the scene file's persistent call list does.</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = arguments });
        }

        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }
        public string GetPersistentMethodName(int index) { return persistentCalls[index].methodName; }
        public void RemoveAllListeners() { listeners.Clear(); }

        /// <summary>Whether a persistent call passes this argument (its text), or its target object has this name.</summary>
        public bool PersistentArgumentIs(int index, string text)
        {
            var call = persistentCalls[index];
            return (call.arguments != null && call.arguments.Any(a => a != null && a.ToString() == text)) || (call.target != null && call.target.name == text);
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = new List<Delegate>();
            copy.persistentCalls = persistentCalls.Select(p => new PersistentCall
            {
                target = p.target != null && map.TryGetValue(p.target, out var t) ? t : p.target,
                methodName = p.methodName,
                arguments = p.arguments
            }).ToList();
            return copy;
        }

        protected void InvokeAll(object[] args)
        {
            foreach (var call in persistentCalls.ToList())
            {
                if (call.target == null) continue;
                var callArgs = call.arguments != null && call.arguments.Length > 0 ? call.arguments : args;
                // The first public instance method with that name and a fitting parameter count is
                // taken, else a parameterless one. Unity instead resolves the method by the
                // argument type stored with the persistent call.
                var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == call.methodName && m.GetParameters().Length == callArgs.Length)
                    ?? call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                if (method == null) { Debug.LogError("Missing method " + call.methodName + " on " + call.target.GetType().Name); continue; }
                try { method.Invoke(call.target, method.GetParameters().Length == 0 ? new object[0] : callArgs); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
            foreach (var listener in listeners.ToList())
            {
                try { listener.DynamicInvoke(args); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { InvokeAll(new object[0]); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(new object[] { arg0, arg1, arg2 }); }
    }
}
