/*
 * Common base for uixml definitions. It holds the element ID, the item ID, the bound expert tag
 * and ordering values. It ranks two definitions by explicit Weight first and, on a tie, by the
 * weight the property bag gives each definition's driver.
 */
using System;
using System.Linq;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// A base class for a logical nub.
    /// </summary>
    public abstract class DefinitionBase
    {
        private String _id;

        /// <summary>
        /// The ID of the element in the uixml file.
        /// </summary>
        public String ID
        {
            get
            {
                return _id;
            }
            set
            {
                // Null is stored as an empty string, so ID is never null; ContentDefinition and
                // CommandDefinition depend on this.
                _id = value == null ? String.Empty : value;
            }
        }

        /// <summary>
        /// The ItemID is any string that can be used to defer how the current command is
        /// different from another command.  For examples, some devices can run Selftest
        /// in normal mode and in full mode.  By setting up different element IDs with
        /// the same ItemID, The editor knows to display only one of the items requried, instead
        /// of both.
        /// </summary>
        public String ItemID { get; set; }

        /// <summary>
        /// The SysExpert tag id associated with this definition.
        /// </summary>
        public String SysExpert { get; set; }

        /// <summary>
        /// The weight of this item relative to other sysexperts.
        /// </summary>
        public int Weight { get; set; }

        /// <summary>
        /// The order in which this item will be displayed in the grid.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Compares the weight of this instance to the weight of the argument.
        /// </summary>
        /// <param name="other">The other binding to compare weights against</param>
        /// <param name="bag">The device's sysapi property bag.</param>
        /// <returns>
        /// Negative if the current is weaker than the argument, 
        /// 0 if they are the same weight 
        /// Positive if the current is stronger than the argument.
        /// </returns>
        public int CompareWeightTo(DefinitionBase other, PropertyBag bag)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // Example: weights 5 and 3 give a positive result without reading the bag; equal
            // weights fall through to the driver weights.
            int result = Weight.CompareTo(other.Weight);
            if (result == 0)
            {
                result = GetExpertWeight(bag).CompareTo(other.GetExpertWeight(bag));
            }
            
            return result;
        }

        private int GetExpertWeight(PropertyBag bag)
        {
            if (!String.IsNullOrEmpty(SysExpert))
            {
                // Drivers are listed as consecutive attributes, offset from DriverProgName0 and
                // DriverWeight0 by the same index i, for i from 0 to NumberOfDrivers minus one.
                int driverCount = (int)bag[AttributeTag.NumberOfDrivers];

                for (int i = 0; i < driverCount; i++)
                {
                    // The first name that matches, ignoring case, supplies the weight.
                    if (SysExpert.Equals((string)bag[AttributeTag.DriverProgName0 + i], StringComparison.OrdinalIgnoreCase))
                    {
                        return (int)bag[AttributeTag.DriverWeight0 + i];
                    }
                }
            }

            // An empty SysExpert or no matching driver gives int.MinValue, which ranks below any
            // listed driver; two such definitions tie.
            return int.MinValue;
        }
    }
}
