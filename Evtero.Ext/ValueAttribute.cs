using System;

namespace Evtero.Ext
{
    /// <summary>
    /// The text an enum member stands for in data from outside, read by ParseValuedEnum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ValueAttribute : Attribute
    {
        public string Value { get; private set; }

        public ValueAttribute(string value)
        {
            Value = value;
        }
    }
}
