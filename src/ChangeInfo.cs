/*
 * Base for per-element override records. Overrides maps each ChangeType to the raw string chosen
 * by the rules, and the GetValue overloads convert that string to the needed type, or return the
 * caller's default when no override exists. Subclasses keep the element's original values as
 * defaults and use DefaultValuesSet to capture them only once.
 */
using System;
using System.Collections.Generic;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// The Change info is a base class for a collection of all the overrides that an individual element should have.
    /// </summary>
    abstract internal class ChangeInfo
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ChangeInfo()
        {
            // Created empty so GetValue can look up keys without a null check; CaseAction fills or
            // replaces it through the public setter. Setting it to null makes every GetValue call
            // throw.
            Overrides = new Dictionary<ChangeType, string>();
        }

        /// <summary>
        /// The overrides to apply to the base element definition.
        /// </summary>
        public Dictionary<ChangeType, String> Overrides { get; set; }

        /// <summary>
        /// Whether the defaults for this element have been saved if it's been overriden.
        /// </summary>
        protected bool DefaultValuesSet { get; set; }

        /// <summary>
        /// If there were an overrride for the given type, uses the override value, otherwise
        /// it returns the provided constant.
        /// </summary>
        /// <param name="changeType">The type of change to query for.</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The override or the default value if the override didn't exist.</returns>
        protected String GetValue(ChangeType changeType, String defaultValue)
        {
            String valueString;
            // If an override is present it wins over the default, even when the stored string is
            // empty.
            if (Overrides.TryGetValue(changeType, out valueString))
            {
                return valueString;
            }

            return defaultValue;
        }

        /// <summary>
        /// If there were an overrride for the given type, uses the override value, otherwise
        /// it returns the provided constant.
        /// </summary>
        /// <param name="changeType">The type of change to query for.</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The override or the default value if the override didn't exist.</returns>
        protected bool GetValue(ChangeType changeType, bool defaultValue)
        {
            String valueString;
            if (Overrides.TryGetValue(changeType, out valueString))
            {
                // Only the exact lowercase string "true" yields true; "True", "1" or any other
                // text yields false rather than the default, because an override exists.
                return valueString == "true";
            }

            return defaultValue;
        }

        /// <summary>
        /// If there were an overrride for the given type, uses the override value, otherwise
        /// it returns the provided constant.
        /// </summary>
        /// <param name="changeType">The type of change to query for.</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The override or the default value if the override didn't exist.</returns>
        protected MessageSeverity GetValue(ChangeType changeType, MessageSeverity defaultValue)
        {
            String valueString;
            if (Overrides.TryGetValue(changeType, out valueString))
            {
                // Parsing is left to XmlItemManager, so its rules decide what unrecognized
                // severity text becomes; the default passed in is not used once an override
                // exists.
                return XmlItemManager.ParseSeverity(valueString);
            }

            return defaultValue;
        }

        /// <summary>
        /// If there were an overrride for the given type, uses the override value, otherwise
        /// it returns the provided constant.
        /// </summary>
        /// <param name="changeType">The type of change to query for.</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The override or the default value if the override didn't exist.</returns>
        protected PropertyVisibility GetValue(ChangeType changeType, PropertyVisibility defaultValue)
        {
            String valueString;
            if (Overrides.TryGetValue(changeType, out valueString))
            {
                // Same pattern as the severity overload, using XmlItemManager.ParseVisibility.
                return XmlItemManager.ParseVisibility(valueString);
            }

            return defaultValue;
        }     
    }
}
