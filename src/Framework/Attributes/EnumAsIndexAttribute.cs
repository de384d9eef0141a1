using System;
using UnityEngine;

namespace Pelsara.Framework.Attributes
{
    /// <summary>
    /// Base of the inspector rules that present a field by the values of an enum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public abstract class EnumFieldAttribute : PropertyAttribute
    {
        protected EnumFieldAttribute(Type enumType)
        {
            EnumType = enumType;
        }

        public Type EnumType { get; private set; }
    }

    /// <summary>
    /// Marks an array field whose elements stand for the values of an enum, one per value in
    /// order, for the inspector to label them.
    /// </summary>
    public class EnumAsIndexAttribute : EnumFieldAttribute
    {
        public EnumAsIndexAttribute(Type enumType) : base(enumType)
        {
        }
    }

    /// <summary>
    /// Marks an int field as a set of flags of the enum, for the inspector to show as a mask.
    /// </summary>
    public class EnumMaskAttribute : EnumFieldAttribute
    {
        public EnumMaskAttribute(Type enumType) : base(enumType)
        {
        }
    }
}
