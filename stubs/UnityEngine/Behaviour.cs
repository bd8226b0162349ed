// Stand-in for Unity's engine: MonoBehaviour with coroutines and invokes, and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo m = Engine.Method(GetType(), methodName, value != null, value);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartRoutine(this, m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator, methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopRoutines(this, methodName); }
        public void StopAllCoroutines() { Engine.StopRoutines(this, null); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Exists(v => !v.dead && v.owner == this && v.name == methodName); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A running coroutine: a stack of enumerators (a yielded enumerator runs nested) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal double due;
        internal int frame;
    }
}
