/*
 * Stand-in for the device-attribute API (NationalInstruments.SystemApi), which can't be had here.
 * A device's attributes by tag, held in memory. Setting an attribute raises PropertyAdded or
 * PropertyChanged, removing one raises PropertyRemoved.
 */
using System;
using System.Collections.Generic;

namespace NationalInstruments.SystemApi
{
    /// <summary>
    /// The attributes of one device.
    /// </summary>
    public class PropertyBag
    {
        private readonly Dictionary<AttributeTag, Property> _properties = new Dictionary<AttributeTag, Property>();

        public event EventHandler<PropertyEventArgs> PropertyAdded;
        public event EventHandler<PropertyEventArgs> PropertyChanged;
        public event EventHandler<PropertyEventArgs> PropertyRemoved;

        /// <summary>
        /// Gets the attribute with the given tag; throws SysApiException when the bag lacks it.
        /// </summary>
        public Property this[AttributeTag tag]
        {
            get
            {
                Property property;
                if (!_properties.TryGetValue(tag, out property))
                {
                    throw new SysApiException("The bag holds no attribute " + tag + ".");
                }

                return property;
            }
        }

        public bool ContainsProperty(AttributeTag tag)
        {
            return _properties.ContainsKey(tag);
        }

        /// <summary>
        /// Gets the raw value of the attribute, or <paramref name="defaultValue"/> when the bag lacks it.
        /// </summary>
        public object GetPropertyOrDefault(AttributeTag tag, object defaultValue)
        {
            Property property;
            return _properties.TryGetValue(tag, out property) ? property.Value : defaultValue;
        }

        /// <summary>
        /// Stores a value under the tag and raises PropertyAdded or PropertyChanged.
        /// </summary>
        public void SetProperty(AttributeTag tag, object value)
        {
            bool added = !_properties.ContainsKey(tag);
            _properties[tag] = new Property(value);
            Raise(added ? PropertyAdded : PropertyChanged, tag);
        }

        /// <summary>
        /// Removes the attribute, raising PropertyRemoved if the bag held it.
        /// </summary>
        public void RemoveProperty(AttributeTag tag)
        {
            if (_properties.Remove(tag))
            {
                Raise(PropertyRemoved, tag);
            }
        }

        private void Raise(EventHandler<PropertyEventArgs> handler, AttributeTag tag)
        {
            if (handler != null)
            {
                handler(this, new PropertyEventArgs(tag));
            }
        }
    }
}
