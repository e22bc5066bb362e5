using System;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /* --- "appParameter" element (not in schema) --------------------------------------

      The main ArgSegmentDefinition class. This class represents the appParameter element,
      which is the base type.

      --- see RegisteredArgSegmentParser.cs for more information ---------------------------- */

    /// <summary>
    /// A ArgSegmentDefinition to get the value of the label as defined by its
    /// location in the registry.
    /// </summary>
    public class RegisteredArgSegment : ArgSegmentDefinition
    {
        private readonly ILaunchStrategy _launchStrategy;

        internal RegisteredArgSegment(ILaunchStrategy launchStrategy)
        {
            _launchStrategy = launchStrategy;
        }

        /// <summary>
        /// Retrieves the value from the location defined by its registry entry.
        /// </summary>
        public override string GetValue(string appID, PropertyBag bag)
        {
            if (string.IsNullOrEmpty(appID) || string.IsNullOrEmpty(Name))
            {
                throw new ArgumentException("Either the app ID or the param name is empty");
            }

            if (_launchStrategy == null)
            {
                throw new InvalidOperationException("Launching registered apps is not supported");
            }

            string parameter = _launchStrategy.LookupAppParameter(appID, Name);

            if (parameter == null)
            {
                throw new ArgumentException("Look up for registered param failed.", Name);
            }

            return parameter;
        }
    }
}
