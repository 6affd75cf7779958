// Stand-in for the Unity engine's UnityEngine.Assertions: a failed assertion logs an error (as Unity does
// by default) and the code goes on.
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Unity marks these methods Conditional on UNITY_ASSERTIONS, so builds without that symbol
    /// drop the calls. Here they always run, whatever the symbols.
    /// </summary>
    public static class Assert
    {
        /// <summary>Unity's switch to throw AssertionException instead of logging.</summary>
        public static bool raiseExceptions { get; set; }

        private static void Fail(string what, string message)
        {
            var text = "Assertion failure. " + what + (string.IsNullOrEmpty(message) ? "" : "\n" + message);
            if (raiseExceptions) throw new AssertionException(text);
            Debug.Assert(false, text);
        }

        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }

        public static void IsNull(Object value, string message = null) { if (value != null) Fail("Value was not Null", message); }
        public static void IsNull<T>(T value, string message = null) where T : class
        {
            if (value is Object o ? o != null : value != null) Fail("Value was not Null", message);
        }
        public static void IsNotNull(Object value, string message = null) { if (value == null) Fail("Value was Null", message); }
        public static void IsNotNull<T>(T value, string message = null) where T : class
        {
            if (value is Object o ? o == null : value == null) Fail("Value was Null", message);
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!Same(expected, actual)) Fail("Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
        public static void AreNotEqual<T>(T expected, T actual, string message = null)
        {
            if (Same(expected, actual)) Fail("Values are equal.\nExpected: " + expected + " != " + actual, message);
        }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance = 0.00001f, string message = null)
        {
            if (Mathf.Abs(expected - actual) > tolerance) Fail("Values are not close enough.\nExpected: " + expected + " == " + actual, message);
        }
        public static void AreNotApproximatelyEqual(float expected, float actual, float tolerance = 0.00001f, string message = null)
        {
            if (Mathf.Abs(expected - actual) <= tolerance) Fail("Values are too close.\nExpected: " + expected + " != " + actual, message);
        }

        private static bool Same<T>(T a, T b)
        {
            if (a is Object || b is Object) return (a as Object) == (b as Object);
            return EqualityComparer<T>.Default.Equals(a, b);
        }
    }

    public class AssertionException : System.Exception
    {
        public AssertionException(string message) : base(message) { }
    }
}
