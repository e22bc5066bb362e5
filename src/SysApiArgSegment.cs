using System;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /* --- "sysApiListParameter" element (not in schema) -------------------------

      The main ArgSegmentDefinition class. This class represents the 
      sysApiListParameter element, which is the base type.

      --- see SysApiArgSegmentParser.cs for more information ------------------- */

    /// <summary>
    /// A ArgSegmentDefinition to get the value of an attribute from System API.
    /// </summary>
    public class SysApiArgSegment : ArgSegmentDefinition
    {
        /// <summary>
        /// Formatter for the attribute.
        /// </summary>
        public FormatInfo Formatter { get; internal set; }

        /// <summary>
        /// SysAPI attribute to fetch the value from.
        /// </summary>
        public AttributeTag SysAttr { get; internal set; }

        /// <summary>
        /// Sysexpert type to fetch the value from, given list of tags.
        /// </summary>
        public string PropertySysExpert { get; internal set; }

        /// <summary>
        /// Index of the SysAttr to fetch the value from.
        /// </summary>
        public int Index { get; internal set; }


        /// <summary>
        /// Returns the formatted value for the attribute from System API.
        /// </summary>
        /// <param name="appID">Application identifier.</param>
        /// <param name="bag">PropertyBag to fetch the value from.</param>
        /// <returns>Formatted value.</returns>
        public override string GetValue(string appID, PropertyBag bag)
        {
            object value = GetRawValue(bag);

            // Attributes can have a formatter to display values properly
            if (Formatter != null)
            {
                return Formatter.FormatValue(value, true);
            }
            else
            {
                return value.ToString();
            }
        }

        /// <summary>
        /// GetSysAttrWithIndex.
        /// </summary>
        /// <param name="bag">PropertyBag to fetch the value from.</param>
        /// <returns>SysApi attribute.</returns>
        public AttributeTag GetSysAttrWithIndex(PropertyBag bag)
        {
            // if the argsegment is bound to the propertysysexpert instead then lookup the driver tags
            if (!string.IsNullOrEmpty(PropertySysExpert))
            {
                int driverCount = (int)bag[AttributeTag.NumberOfDrivers];
                for (int i = 0; i < driverCount; i++)
                {
                    string driverName = (string)bag[AttributeTag.DriverProgName0 + i];
                    if (PropertySysExpert.Equals(driverName, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        return SysAttr + i;
                    }
                }
            }

            return SysAttr + Index;
        }

        private object GetRawValue(PropertyBag bag)
        {
            AttributeTag attr = GetSysAttrWithIndex(bag);

            // Return the value of the attribute here.
            try
            {
                return bag[attr].Value;
            }
            catch (SysApiException)
            {
                // A System API error occurred trying to look up a property value in the system API.
                // Convert the exception to a .NET standard exception so that we don't expose system API exceptions.
                throw new ArgumentException("System API look up for param failed.", Name);
            }
        }
    }
}
