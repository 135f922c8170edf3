using System;
using System.Reflection;

namespace HSUtils
{
    /// <summary>
    /// Gives an enum member a readable text; PKCS11ReturnCode puts one on every code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; }
    }

    public static class StringValueExtensions
    {
        /// <summary>
        /// Returns the StringValue text of the value's member. A value with no named member, such
        /// as a native code cast to the enum, or a member without the attribute gives an empty
        /// string.
        /// </summary>
        public static string ToStringValue(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());

            return field?.GetCustomAttribute<StringValueAttribute>()?.StringValue ?? string.Empty;
        }
    }
}
