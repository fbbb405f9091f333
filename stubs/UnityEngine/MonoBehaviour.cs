// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions: coroutines,
// Invoke/InvokeRepeating; the engine messages are called by name by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal float at;
        internal float rate;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = EngineLoop.Find(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var args = method.GetParameters().Length == 1 ? new[] { value } : new object[0];
            var routine = (IEnumerator)EngineLoop.Invoke(this, method, args);
            return routine == null ? null : EngineLoop.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in EngineLoop.Coroutines.Where(c => c.owner == this && c.methodName == methodName).ToArray()) EngineLoop.Stop(c);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in EngineLoop.Coroutines.Where(c => c.owner == this && c.routine == routine).ToArray()) EngineLoop.Stop(c);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) EngineLoop.Stop(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (var c in EngineLoop.Coroutines.Where(c => c.owner == this).ToArray()) EngineLoop.Stop(c);
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.Invocations.Add(new Invocation { owner = this, methodName = methodName, at = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke() { EngineLoop.Invocations.RemoveAll(i => i.owner == this); }

        public void CancelInvoke(string methodName) { EngineLoop.Invocations.RemoveAll(i => i.owner == this && i.methodName == methodName); }

        public bool IsInvoking() { return EngineLoop.Invocations.Any(i => i.owner == this); }

        public bool IsInvoking(string methodName) { return EngineLoop.Invocations.Any(i => i.owner == this && i.methodName == methodName); }
    }
}
