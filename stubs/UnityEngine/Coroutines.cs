// Stand-in for Unity's coroutines and yield instructions (UnityEngine.dll): see README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    // Done when the engine (a scene load) or a request thread calls Finish.
    public class AsyncOperation
    {
        /// <summary>
        /// Only done and progress are kept, and progress jumps from 0 to 1; Unity's AsyncOperation
        /// also has a completed event and allowSceneActivation, which are absent here.
        /// </summary>
        volatile bool done;
        internal AsyncOperation() { }
        public bool isDone => done;
        public float progress => done ? 1f : 0f;
        internal void Finish() => done = true;
    }

    public sealed class Coroutine
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        bool done;
        object wait;
        double until;
        int frame;

        Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            running.Add(co);
            co.Step();
            return co;
        }

        // Runs the routine (and the IEnumerators it yields) to its next yield instruction.
        void Step()
        {
            while (!done)
            {
                if (stack.Count == 0) { Finish(); return; }
                var top = stack.Peek();
                try
                {
                    if (!top.MoveNext()) { stack.Pop(); continue; }
                }
                catch (Exception e) { Console.WriteLine(e); Finish(); return; }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                wait = top.Current;
                frame = wait is WaitForEndOfFrame && !(Engine.inFrame && !Engine.endOfFrame) ? Engine.frame + 1 : Engine.frame;
                if (wait is WaitForSeconds s) until = Time.now + s.seconds;
                return;
            }
        }

        void Finish()
        {
            Stop();
            foreach (var co in running.ToArray())
                if (co.wait == this && !co.done && co.Alive) co.Step();
        }

        bool Alive => !owner.destroyed && (owner.gameObject == null || owner.gameObject.activeInHierarchy);

        bool Ready(bool endOfFrame)
        {
            if (endOfFrame != wait is WaitForEndOfFrame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.now + 1e-6 >= until;
                case WaitForEndOfFrame _: return Engine.frame >= frame;
                case WaitUntil w: return Engine.frame > frame && w.predicate();
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return Engine.frame > frame;
            }
        }

        internal static void StepAll(bool endOfFrame)
        {
            foreach (var co in running.ToArray())
            {
                if (co.done) continue;
                if (!co.Alive) { co.Stop(); continue; }
                bool ready;
                try { ready = co.Ready(endOfFrame); }
                catch (Exception e) { Console.WriteLine(e); co.Finish(); continue; }
                if (ready) co.Step();
            }
        }

        internal void Stop()
        {
            done = true;
            running.Remove(this);
        }

        // Unity stops the coroutines of an object that is deactivated or destroyed.
        internal static void StopAll(Component owner)
        {
            foreach (var co in running.ToArray())
                if (ReferenceEquals(co.owner, owner)) co.Stop();
        }
    }
}
