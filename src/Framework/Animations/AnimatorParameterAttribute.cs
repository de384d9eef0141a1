using System;
using UnityEngine;

namespace Pelsara.Framework.Animations
{
    /// <summary>
    /// Marks a string field as the name of an Animator parameter of the given types (any type
    /// when none is given), for the inspector to offer the parameters of the object's Animator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorParameterAttribute : PropertyAttribute
    {
        public AnimatorParameterAttribute(params AnimatorControllerParameterType[] types)
        {
            Types = types;
        }

        public AnimatorControllerParameterType[] Types { get; private set; }
    }

    /// <summary>
    /// Marks a string field as the name of a state of the object's Animator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class AnimatorStateAttribute : PropertyAttribute
    {
    }
}
