using System;
using UnityEngine;

namespace Pelsara.Framework.Attributes
{
    /// <summary>
    /// Base of the inspector rules that depend on a bool field of the same object: the rule holds
    /// while that field has the given value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class ConditionalAttribute : PropertyAttribute
    {
        protected ConditionalAttribute(string dependingOnField, bool whenTrue)
        {
            DependingOnField = dependingOnField;
            WhenTrue = whenTrue;
        }

        public string DependingOnField { get; private set; }

        public bool WhenTrue { get; private set; }
    }

    /// <summary>
    /// Hides the field in the inspector while the other field has the given value.
    /// </summary>
    public class HideIfAttribute : ConditionalAttribute
    {
        public HideIfAttribute(string dependingOnField, bool whenTrue) : base(dependingOnField, whenTrue)
        {
        }
    }

    /// <summary>
    /// The short name of HideIf.
    /// </summary>
    public class HideAttribute : HideIfAttribute
    {
        public HideAttribute(string dependingOnField, bool whenTrue) : base(dependingOnField, whenTrue)
        {
        }
    }

    /// <summary>
    /// Shows the field read-only in the inspector while the other field has the given value.
    /// </summary>
    public class ReadOnlyAttribute : ConditionalAttribute
    {
        public ReadOnlyAttribute(string dependingOnField, bool whenTrue) : base(dependingOnField, whenTrue)
        {
        }
    }
}
