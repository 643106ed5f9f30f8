// Stand-in for MEC's Timing (More Effective Coroutines), carried by the code as
// BraroNia.Services.Accounts.MEC: coroutines of IEnumerator<float> run in the Update segment of each
// frame the engine stand-in pumps, whatever GameObjects are active, as MEC's own controller does.
// RunCoroutine runs the first step at once; a yielded value is the Timing time (Time.time) to resume
// at, and WaitForOneFrame resumes on the next frame. An exception is logged and ends the coroutine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BraroNia.Services.Accounts.MEC
{
    public static class Timing
    {
        public const float WaitForOneFrame = float.NegativeInfinity;

        sealed class Running
        {
            public IEnumerator<float> Routine;
            public float ResumeAt;
            public int SteppedAt;
        }

        static readonly List<Running> running = new List<Running>();
        static bool hooked;

        public static void RunCoroutine(IEnumerator<float> coroutine)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.Updated += Update;
            }

            var r = new Running { Routine = coroutine };
            if (Step(r)) running.Add(r);
        }

        public static void CallDelayed(float delay, Action action)
        {
            RunCoroutine(Delayed(delay, action));
        }

        static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return Time.time + delay;
            action();
        }

        static bool Step(Running r)
        {
            r.SteppedAt = Time.frameCount;
            try
            {
                if (!r.Routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }

            r.ResumeAt = r.Routine.Current;
            return true;
        }

        static void Update()
        {
            foreach (var r in running.ToArray())
            {
                if (r.SteppedAt != Time.frameCount && Time.time >= r.ResumeAt && !Step(r)) running.Remove(r);
            }
        }
    }
}
