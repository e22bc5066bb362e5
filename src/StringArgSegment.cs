using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /* --- "stringParameter" element (not in schema) -----------------------------------

      The main ArgSegmentDefinition class. This class represents the stringParameter
      element, which is the base type.

      --- see StringArgSegmentParser.cs for more information --------------------------- */

    /// <summary>
    /// A ArgSegmentDefinition to get a hardcoded string value.
    /// </summary>
    public class StringArgSegment : ArgSegmentDefinition
    {
        /// <summary>
        /// Creates a new StringArgSegment.
        /// </summary>
        public StringArgSegment()
        {
            Name = string.Empty;
        }

        /// <summary>
        /// Value of the segment.
        /// </summary>
        public string Value { get; internal set; }

        /// <summary>
        /// Returns the <see cref="Value"/>.
        /// </summary>
        /// <param name="appID">Application identifier.</param>
        /// <param name="bag">PropertyBag to use for the value.</param>
        /// <returns>Value.</returns>
        public override string GetValue(string appID, PropertyBag bag)
        {
            return Value;
        }
    }
}
