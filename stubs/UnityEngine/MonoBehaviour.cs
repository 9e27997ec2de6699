// Stand-in for UnityEngine.MonoBehaviour: the script base, its coroutines and its timed invokes.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, methodName, null, false);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return Engine.StartCoroutine(this, methodName, value, true);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, c => c.methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, c => ReferenceEquals(c.routine, routine));
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutines(this, c => ReferenceEquals(c, routine));
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		/// <summary>
		/// Unity throws for a non-zero repeat rate at or below 0.00001, negative rates included;
		/// this stub passes any rate on unchecked.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvokes(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}
	}
}
