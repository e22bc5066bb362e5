/*
 * Stand-in for the device-attribute API (NationalInstruments.SystemApi), which can't be had here.
 * An attribute tag is a number; an indexed attribute keeps its index above the low 24 bits, so
 * `tag + i` names the i-th instance of an attribute and BaseTag drops that index again.
 */
using System;

namespace NationalInstruments.SystemApi
{
    /// <summary>
    /// Identifies one attribute of a device.
    /// </summary>
    public struct AttributeTag : IEquatable<AttributeTag>
    {
        private const int IndexShift = 24;
        private const int BaseMask = (1 << IndexShift) - 1;

        public static readonly AttributeTag None = new AttributeTag(0);
        public static readonly AttributeTag ItemURI = new AttributeTag(1);
        public static readonly AttributeTag NumberOfDrivers = new AttributeTag(2);
        public static readonly AttributeTag DriverProgName0 = new AttributeTag(3);
        public static readonly AttributeTag DriverWeight0 = new AttributeTag(4);
        public static readonly AttributeTag ConnectsToBusType = new AttributeTag(5);
        public static readonly AttributeTag ProvidesBusType = new AttributeTag(6);
        public static readonly AttributeTag ProvidesSyncType = new AttributeTag(7);
        public static readonly AttributeTag ProvidesNumSlots = new AttributeTag(8);
        public static readonly AttributeTag SlotNumber = new AttributeTag(9);
        public static readonly AttributeTag SystemDeviceClass = new AttributeTag(10);
        public static readonly AttributeTag ItemIsChassis = new AttributeTag(11);
        public static readonly AttributeTag ModelName = new AttributeTag(12);
        public static readonly AttributeTag SerialPortBinding = new AttributeTag(13);
        public static readonly AttributeTag IsProductNI = new AttributeTag(14);
        public static readonly AttributeTag NumberOfServices = new AttributeTag(15);
        public static readonly AttributeTag ServiceType0 = new AttributeTag(16);

        private readonly int _value;

        /// <summary>
        /// Creates the tag with the given number.
        /// </summary>
        public AttributeTag(int value)
        {
            _value = value;
        }

        /// <summary>
        /// The same tag without the index of an indexed attribute.
        /// </summary>
        public AttributeTag BaseTag
        {
            get { return new AttributeTag(_value & BaseMask); }
        }

        /// <summary>
        /// The instance <paramref name="index"/> places after this one.
        /// </summary>
        public static AttributeTag operator +(AttributeTag tag, int index)
        {
            return new AttributeTag(tag._value + (index << IndexShift));
        }

        public static explicit operator int(AttributeTag tag)
        {
            return tag._value;
        }

        public static explicit operator AttributeTag(int value)
        {
            return new AttributeTag(value);
        }

        public static bool operator ==(AttributeTag left, AttributeTag right)
        {
            return left._value == right._value;
        }

        public static bool operator !=(AttributeTag left, AttributeTag right)
        {
            return left._value != right._value;
        }

        public bool Equals(AttributeTag other)
        {
            return _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return obj is AttributeTag && Equals((AttributeTag)obj);
        }

        public override int GetHashCode()
        {
            return _value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}
