// Stand-in for the Unity engine (UnityEngine): coroutines, yield instructions and script messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Null, Seconds, Fixed, EndOfFrame, Child }

		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _name;
		internal bool _done;
		internal Wait _wait;
		internal float _until;
		internal int _tick;
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();

		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		internal static readonly List<Coroutine> Running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { _owner = owner, _routine = routine, _name = name };
			Running.Add(c);
			Resume(c);
			return c;
		}

		internal static void Resume(Coroutine c)
		{
			bool more;
			try
			{
				more = c._routine.MoveNext();
			}
			catch (Exception e)
			{
				Messages.Report(e);
				more = false;
			}
			if (c._done) return;
			if (!more)
			{
				Finish(c);
				return;
			}
			c._tick = World.Tick;
			object y = c._routine.Current;
			if (y is WaitForSeconds s)
			{
				c._wait = Coroutine.Wait.Seconds;
				c._until = Time.time + s._seconds;
			}
			else if (y is WaitForFixedUpdate) c._wait = Coroutine.Wait.Fixed;
			else if (y is WaitForEndOfFrame) c._wait = Coroutine.Wait.EndOfFrame;
			else if (y is Coroutine child && !child._done)
			{
				c._wait = Coroutine.Wait.Child;
				child._waiters.Add(c);
			}
			else c._wait = Coroutine.Wait.Null;
		}

		static void Finish(Coroutine c)
		{
			c._done = true;
			Running.Remove(c);
			foreach (Coroutine w in c._waiters.ToArray())
			{
				if (!w._done) Resume(w);
			}
		}

		// Resumes, in start order, the coroutines waiting for this phase (null also takes due WaitForSeconds)
		// that yielded before the phase began.
		internal static void RunPhase(Coroutine.Wait wait)
		{
			foreach (Coroutine c in Running.ToArray())
			{
				bool kind = c._wait == wait || (wait == Coroutine.Wait.Null && c._wait == Coroutine.Wait.Seconds);
				if (c._done || !kind || c._tick >= World.Tick) continue;
				if (c._wait == Coroutine.Wait.Seconds && Time.time < c._until - 1e-4f) continue;
				Resume(c);
			}
		}

		internal static void Stop(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in Running.ToArray())
			{
				if (c._owner == (object)owner && (name == null || c._name == name))
				{
					c._done = true;
					Running.Remove(c);
				}
			}
		}
	}

	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Find(Type type, string name)
		{
			if (_cache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			_cache[(type, name)] = found;
			return found;
		}

		// Calls a message method if the script has one; an IEnumerator result runs as a coroutine when asked.
		internal static object Invoke(MonoBehaviour mb, string name, object[] args, bool runCoroutine)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return null;
			object result;
			try
			{
				result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args.Length > 0 ? args : new object[] { null });
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
			if (runCoroutine && result is IEnumerator routine) return mb.StartCoroutine(routine);
			return result;
		}

		internal static void Send(MonoBehaviour mb, string name, params object[] args) { Invoke(mb, name, args, true); }

		internal static void Report(Exception e)
		{
			MethodBase site = e.TargetSite;
			// The log line holds the exception type, its message and the throwing method, with no
			// stack trace, unlike Unity, which logs uncaught script exceptions with their stack
			// traces.
			Debug.LogError(e.GetType().Name + ": " + e.Message + (site == null ? "" : " (" + site.DeclaringType?.Name + "." + site.Name + ")"));
		}
	}
}
