using System.Reflection;

namespace IndependentHero
{
    class Util
    {
        /// <summary>
        /// Get the FieldInfo of an instance field of T, public or not
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="instance"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        internal static FieldInfo GetInstanceField<T>(T instance, string fieldName)
        {
            // Only T as known at the call is searched, not the instance's runtime type, so a
            // subclass's own fields are not found.
            return typeof(T).GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }
}
