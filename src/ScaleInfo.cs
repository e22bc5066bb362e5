namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Base class to hold scaling information.
    /// </summary>
    internal abstract class ScaleInfo
    {
        /// <summary>
        /// Scale a given value.
        /// </summary>
        /// <param name="value">Value to scale.</param>
        /// <returns>Scaled value.</returns>
        public abstract object ScaleValue(object value);
    }
}
