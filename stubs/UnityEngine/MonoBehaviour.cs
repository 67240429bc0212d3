// Engine stand-in: MonoBehaviour with coroutines and Invoke, as the game's scripts call them.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int frame;
        internal float resumeAt = -1;
        internal Coroutine waitingOn;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started;

        // The body runs at once up to its first yield, as in the engine.
        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        /// <summary>
        /// A name that matches no method silently gives an already finished coroutine here, whereas
        /// Unity logs that the coroutine could not be started.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = (IEnumerator)Runtime.Call(this, methodName, value == null ? null : new[] { value });
            return Runtime.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Stop(c => c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Stop(c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
        public void StopAllCoroutines() { Stop(c => true); }
        void Stop(System.Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in Runtime.coroutines.Where(c => c.owner == this && which(c))) c.done = true;
        }

        public void Invoke(string methodName, float time) { Runtime.invokes.Add(new Runtime.Invocation { owner = this, method = methodName, at = Time.time + time }); }
    }
}
