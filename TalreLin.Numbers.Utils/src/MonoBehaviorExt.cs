/*
 * Runs a coroutine through Unity and captures a typed result. The wrapper steps the inner
 * enumerator itself, passes ordinary yields on to Unity, and stops at the first yielded value of
 * type T, storing it as the result. An exception thrown by the inner routine is kept and rethrown
 * when Value is read.
 */
using System.Collections;
using UnityEngine;

namespace TalreLin.Numbers.Utils
{
    public static class MonoBehaviorExt
    {
        public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine)
        {
            Coroutine<T> coroutineObj = new Coroutine<T>();
            coroutineObj.coroutine = obj.StartCoroutine(coroutineObj.InternalRoutine(coroutine));
            return coroutineObj;
        }
    }

    public class Coroutine<T>
    {
        T returnVal;
        System.Exception e = null;

        public UnityEngine.Coroutine coroutine;

        /// <summary>
        /// Holds default(T) until a T is yielded, and stays at default if the routine ends without
        /// yielding one.
        /// </summary>
        public T Value
        {
            get
            {
                if (e != null)
                {
                    throw e;
                }
                return returnVal;
            }
        }

        public IEnumerator InternalRoutine(IEnumerator coroutine)
        {
            while (true)
            {
                try
                {
                    if (!coroutine.MoveNext())
                    {
                        yield break;
                    }
                }
                catch (System.Exception ex)
                {
                    e = ex;
                    yield break;
                }

                object yielded = coroutine.Current;
                if (yielded != null && yielded is T)
                {
                    // The T value is kept rather than forwarded to Unity, and the wrapper ends at
                    // once.
                    returnVal = (T)yielded;
                    yield break;
                }
                else
                {
                    yield return coroutine.Current;
                }
            }
        }
    }
}
