using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// A ArgSegmentDefinition to hold the prefix and suffix for the Value, which isn't used
    /// during initialization.  Used for app templates and localization.
    /// </summary>
    public class TemplateArgSegment : ArgSegmentDefinition
    {
        /// <summary>
        /// The prefix for the <see cref="ArgSegmentDefinition.Value"/>.
        /// </summary>
        public string Prefix { get; internal set; }

        /// <summary>
        /// The suffix for the <see cref="ArgSegmentDefinition.Value"/>.
        /// </summary>
        public string Suffix { get; internal set; }

        /// <summary>
        /// Returns the name of the segment.  Value is only used for template lookups.
        /// </summary>
        /// <param name="appID">Application identifier.</param>
        /// <param name="bag">PropertyBag to use for the value.</param>
        /// <returns>Name of the segment.</returns>
        public override string GetValue(string appID, PropertyBag bag)
        {
            return Name;
        }
    }
}
