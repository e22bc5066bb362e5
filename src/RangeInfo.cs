namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Base class for the range of values a property accepts.
    /// </summary>
    public abstract class RangeInfo
    {
        /// <summary>
        /// Gets whether or not the range info specifies a discrete set of values.
        /// </summary>
        public abstract bool IsDiscrete { get; }

        /// <summary>
        /// Executes the given visitor on this object, returning its result.
        /// </summary>
        /// <param name="visitor">The visitor to execute.</param>
        /// <returns>The result of the visit.</returns>
        public abstract RetType Visit<RetType>(RangeInfoVisitor<RetType> visitor);
    }
}
