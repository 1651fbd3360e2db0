// Stand-in for Unity's UnityEngine.MonoBehaviour, coroutines and yield instructions (Coroutine, WaitForSeconds, AsyncOperation).
using System.Collections;
using System.Reflection;
using UnityStub;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly Hooks hooks;
        internal bool awoken, live, started;

        public MonoBehaviour()
        {
            hooks = Hooks.For(GetType());
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Hooks.Find(GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.owner, this))
                routine.done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal Coroutine waiter;
        internal float resumeAt;
        internal int yieldFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    internal interface IPending
    {
        bool isDone { get; }
        void Block();
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this one has no completed event, priority or
    /// allowSceneActivation, and isDone reports only its own done flag.
    /// </summary>
    public class AsyncOperation : YieldInstruction, IPending
    {
        internal bool done;

        public virtual bool isDone => done;
        public float progress { get; internal set; }
        internal virtual void Block()
        {
        }
        void IPending.Block() => Block();
    }
}
