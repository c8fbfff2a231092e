using System;
using System.ComponentModel;
using System.Reflection;

namespace BRASATEC
{
    public static class EnumerationExtensions
    {
        /// <summary>
        /// All members of enum T in declaration order.
        /// </summary>
        public static T[] GetValues<T>()
        {
            return (T[])Enum.GetValues(typeof(T));
        }

        /// <summary>
        /// The member's [Description] text, or its name when it has none.
        /// </summary>
        public static string ToDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                DescriptionAttribute attr = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attr != null)
                {
                    return attr.Description;
                }
            }
            return value.ToString();
        }

        /// <summary>
        /// The member of enum T whose ToDescription text is the string; the inverse of ToDescription.
        /// </summary>
        public static T FromDescription<T>(this string description)
        {
            foreach (T value in GetValues<T>())
            {
                if (((Enum)(object)value).ToDescription() == description)
                {
                    return value;
                }
            }
            throw new ArgumentException(string.Format("'{0}' is not a description of {1}.", description, typeof(T).Name));
        }
    }
}
