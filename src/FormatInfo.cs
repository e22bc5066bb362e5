using NationalInstruments.Internal.MAX.ObjectModel;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// ViewModel-level establishment of readonly formatting
    /// </summary>
    public abstract class FormatInfo
    {
        /// <summary>
        /// Gets whether or not this format info defines a special way to format a value when the property is read-only.
        /// </summary>
        public abstract bool DefinesReadonlyFormat { get; }

        /// <summary>
        /// Gets the prefix expected to be prepended to the viewmodel type when a property specifies a format type.
        /// </summary>
        public abstract string TemplatePrefix { get;  }

        /// <summary>
        /// Formats the given value according to the rules of this format
        /// </summary>
        /// <param name="value">The value to format</param>
        /// <param name="isReadonly">True iff the property is readonly.</param>
        /// <returns>The formatted value</returns>
        public abstract string FormatValue(object value, bool isReadonly);
    }
}
