// Stand-in for UnityEngine (core): the Android Java bridge (AndroidJavaObject, AndroidJavaClass,
// AndroidJavaProxy). The player is a desktop one with no Java VM, so every call throws
// PlatformNotSupportedException; the project only uses them when Application.platform is Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject()
        {
        }

        internal static Exception NoJavaVM()
        {
            return new PlatformNotSupportedException("No Java VM on this platform.");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            throw NoJavaVM();
        }

        public void Call(string methodName, params object[] args)
        {
            throw NoJavaVM();
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw NoJavaVM();
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            throw NoJavaVM();
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            throw NoJavaVM();
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw NoJavaVM();
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }
    }
}
