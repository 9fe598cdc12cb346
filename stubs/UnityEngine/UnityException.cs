// Stand-in for Unity's UnityException: the exception that engine-side errors are raised with.
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
