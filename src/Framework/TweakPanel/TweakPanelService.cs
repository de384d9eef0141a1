/*
 * Turns the parameterless instance methods marked TweakAction of each registered object into
 * actions stored under "category/method"; TweakPanelView reads Actions to build its buttons.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Pelsara.Framework.TweakPanel
{
    /// <summary>
    /// Collects the tweak actions of registered objects by "category/method" name.
    /// </summary>
    public class TweakPanelService : ITweakPanelService
    {
        /// <summary>
        /// A later registration under the same key replaces the earlier action, so of two objects
        /// of one class only the last one's methods run.
        /// </summary>
        private readonly Dictionary<string, Action> actions = new Dictionary<string, Action>();

        public IDictionary<string, Action> Actions
        {
            get { return actions; }
        }

        public void RegisterTweakableObject(object tweakable)
        {
            Type type = tweakable.GetType();
            TweakableClassAttribute tweakableClass = type.GetCustomAttribute<TweakableClassAttribute>(true);
            string category = tweakableClass != null ? tweakableClass.Category : type.Name;
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.IsDefined(typeof(TweakActionAttribute), true) && method.GetParameters().Length == 0)
                {
                    // Invoke wraps any exception the method throws in a TargetInvocationException.
                    actions[category + "/" + method.Name] = () => method.Invoke(tweakable, null);
                }
            }
        }
    }
}
