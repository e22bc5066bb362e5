using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Abstract base class for a command execution argument (segment).
    /// </summary>
    public abstract class ArgSegmentDefinition
    {
        /// <summary>
        /// Name of this argument.
        /// </summary>
        public virtual string Name { get; internal set; }

        /// <summary>
        /// Return argument value as string
        /// </summary>
        /// <param name="bag">SysAPI property bag.</param>
        /// <returns>Argument value as string</returns>
        public abstract string GetValue(string appID, PropertyBag bag);
    }
}
