using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System
{
    /// <summary>
    /// Reflection helpers on types.
    /// </summary>
    public static class TypeExtensions
    {
        /// <summary>
        /// The types of the type's assembly that derive from it.
        /// </summary>
        public static List<Type> FindAllSubclasses(this Type type)
        {
            return type.Assembly.GetTypes().Where(other => other.IsSubclassOf(type)).ToList();
        }

        /// <summary>
        /// The type's attribute of type T (inherited ones included), or null.
        /// </summary>
        public static T GetAttribute<T>(this Type type) where T : Attribute
        {
            return type.GetCustomAttribute<T>(true);
        }
    }
}
