/*
 * Stand-in for the device-attribute API (NationalInstruments.SystemApi), which can't be had here.
 * One attribute value of a bag, with its type and the conversions its readers use.
 */
using System;

namespace NationalInstruments.SystemApi
{
    /// <summary>
    /// The value of one attribute.
    /// </summary>
    public class Property
    {
        private readonly object _value;
        private readonly PropertyType _type;

        internal Property(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            _value = value;
            _type = TypeOf(value);
        }

        public object Value
        {
            get { return _value; }
        }

        public PropertyType Type
        {
            get { return _type; }
        }

        public static explicit operator int(Property property)
        {
            return Convert.ToInt32(property._value);
        }

        public static explicit operator uint(Property property)
        {
            return Convert.ToUInt32(property._value);
        }

        public static explicit operator double(Property property)
        {
            return Convert.ToDouble(property._value);
        }

        public static explicit operator string(Property property)
        {
            return Convert.ToString(property._value);
        }

        public static explicit operator Guid(Property property)
        {
            return (Guid)property._value;
        }

        public static bool operator ==(Property property, string text)
        {
            return !ReferenceEquals(property, null) && Convert.ToString(property._value) == text;
        }

        public static bool operator !=(Property property, string text)
        {
            return !(property == text);
        }

        /// <summary>
        /// Compares the held value with another attribute's value or with a plain value.
        /// </summary>
        public override bool Equals(object obj)
        {
            Property other = obj as Property;
            return _value.Equals(ReferenceEquals(other, null) ? obj : other._value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        private static PropertyType TypeOf(object value)
        {
            if (value is Guid)
            {
                return PropertyType.Guid;
            }

            switch (System.Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.String: return PropertyType.String;
                case TypeCode.Boolean: return PropertyType.Bool;
                case TypeCode.Int32: return PropertyType.Int32;
                case TypeCode.UInt32: return PropertyType.UInt32;
                case TypeCode.Double: return PropertyType.Double;
                case TypeCode.DateTime: return PropertyType.Timestamp;
                default: throw new ArgumentException("An attribute cannot hold a " + value.GetType().Name + ".", "value");
            }
        }
    }
}
