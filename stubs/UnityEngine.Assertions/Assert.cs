// Stand-in for UnityEngine.Assertions: the game only imports the namespace; a failed assertion is logged as an
// error, as Unity does in a development build.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        /// <summary>
        /// These checks always run here, while Unity compiles the calls out where UNITY_ASSERTIONS
        /// is not defined.
        /// </summary>
        public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed. Value was False"); }
        public static void IsNotNull(object value) { if (value == null || (value is Object o && o == null)) Debug.LogError("Assertion failed. Value was Null"); }
    }
}
