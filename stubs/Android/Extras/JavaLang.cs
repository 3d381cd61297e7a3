// Stand-in for Mono.Android's Java.Lang types: the base object of bound Java classes and the Java exceptions.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>
    /// Base of every bound Java type. Handle gives the object a number that GetObject turns back into it.
    /// </summary>
    public class Object
    {
        private static readonly ConcurrentDictionary<IntPtr, WeakReference<Object>> sHandles = new ConcurrentDictionary<IntPtr, WeakReference<Object>>();
        private static long sNextHandle;
        private IntPtr mHandle;

        public IntPtr Handle
        {
            get
            {
                if (mHandle == IntPtr.Zero)
                {
                    mHandle = new IntPtr(Interlocked.Increment(ref sNextHandle));
                    sHandles[mHandle] = new WeakReference<Object>(this);
                }
                return mHandle;
            }
        }

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class
        {
            return sHandles.TryGetValue(handle, out var reference) && reference.TryGetTarget(out var target) ? target as T : null;
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public void PrintStackTrace()
        {
            Console.Error.WriteLine(ToString());
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }
}
