// Stand-in for UnityEngine.MonoBehaviour, coroutines and their yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Engine.Start(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            var co = StartCoroutine((IEnumerator)m.Invoke(this, null));
            co.method = methodName;
            return co;
        }

        public void StopCoroutine(Coroutine routine) => Engine.Stop(this, routine, null);
        public void StopCoroutine(IEnumerator routine) => Engine.Stop(this, null, routine);
        /// <summary>As in Unity, stops only the coroutines started by that method's name.</summary>
        public void StopCoroutine(string methodName) => Engine.Stop(this, methodName);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal object waitingOn;
        internal string method;
        internal readonly int startFrame = Time.frameCount;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) => until = Time.realtimeSinceStartup + time;
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; protected set; }
        /// <summary>
        /// Only 0 or 1 here; Unity reports progress between them while the operation runs.
        /// </summary>
        public virtual float progress => isDone ? 1f : 0f;
        /// <summary>
        /// A handler added after Complete is never called here; Unity calls a handler added after
        /// completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        protected void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
