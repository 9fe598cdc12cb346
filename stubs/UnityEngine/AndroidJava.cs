// Stand-in for Unity's AndroidJavaClass and AndroidJavaObject as a device without the Java
// service answers: each call is logged; a call that returns a Java object gives an empty object
// (so chained calls go on), any other call gives the type's default (null for a string).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _name;

        public AndroidJavaObject(string className, params object[] args)
        {
            _name = className;
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(_name + "." + methodName);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Answer<ReturnType>(_name + "." + methodName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Answer<FieldType>(_name + "." + fieldName);
        }

        public void Dispose()
        {
        }

        private static T Answer<T>(string member)
        {
            Debug.Log("AndroidJava: " + member + " asked; no such service on this device");
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(member);
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
