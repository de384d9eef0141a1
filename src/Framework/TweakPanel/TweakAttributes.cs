using System;

namespace Pelsara.Framework.TweakPanel
{
    /// <summary>
    /// Puts the tweak actions of a class under a category of the tweak panel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TweakableClassAttribute : Attribute
    {
        public TweakableClassAttribute(string category)
        {
            Category = category;
        }

        public string Category { get; private set; }
    }

    /// <summary>
    /// Marks a method without parameters as an action of the tweak panel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TweakActionAttribute : Attribute
    {
    }
}
