using System;
using System.Reflection;

namespace Pelsara.Framework.Utilities
{
    /// <summary>
    /// Finds the types of the game's code.
    /// </summary>
    public static class ReflectionUtility
    {
        /// <summary>
        /// The assembly holding the game's code.
        /// </summary>
        public static Assembly GetRuntimeAssembly()
        {
            return typeof(ReflectionUtility).Assembly;
        }

        public static Type[] GetTypesInAssembly(Assembly assembly)
        {
            return assembly.GetTypes();
        }
    }
}
