// Stand-in for Unity's coroutines: Coroutine, YieldInstruction, WaitForSeconds (scaled time) and
// WaitForEndOfFrame. The PlayerLoop resumes each routine when what it yielded is over; any other
// yielded value waits one frame.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int yield_frame;
		internal float resume_time;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		// Runs the routine to its next yield.
		internal void Step()
		{
			try
			{
				if (!routine.MoveNext())
				{
					done = true;
					return;
				}
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogException(e);
				return;
			}
			wait = routine.Current;
			yield_frame = Time.frameCount;
			if (wait is WaitForSeconds)
				resume_time = Time.time + ((WaitForSeconds)wait).seconds;
		}
	}
}
