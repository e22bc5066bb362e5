/*
 * Adds optional format info on top of the single-value model. Reads return the base value passed
 * through the formatter when one applies, and writes are dropped unless the model is writable. The
 * format info also picks the units suffix and the multiline template.
 */
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// A view model that takes into account the format information for a property.
    /// </summary>
    public class FormattedPropertyModel : SingleValuePropertyModel
    {
        private FormatInfo _formatInfo;

        /// <summary>
        /// Constructs a new formatted property model.
        /// </summary>
        /// <param name="bag">PropertyBag to watch for events on.</param>
        /// <param name="valueTag">Attribute to associate this model with.</param>
        /// <param name="formatInfo">Format info to use when formatting the value stored at the model.</param>
        internal FormattedPropertyModel(PropertyBag bag, AttributeTag valueTag, FormatInfo formatInfo)
            : base(bag, valueTag)
        {
            _formatInfo = formatInfo;
        }

        /// <summary>
        /// Returns the formatted value based on the formatInfo.
        /// </summary>
        public override object Value
        {
            get
            {
                return FormattedValue;
            }
            set
            {
                // A write to a read-only model is ignored silently rather than raising an error.
                if (IsWritable)
                    base.Value = value;
            }
        }

        private object FormattedValue
        {
            get
            {
                var unformattedValue = base.Value;
                // Formatting needs a non-null value, a formatter and the tag actually present in
                // the bag; otherwise the raw base value, possibly null, is returned. The second
                // argument to FormatValue is true for read-only models, so they get the display
                // form.
                var shouldFormat = (unformattedValue != null) && (_formatInfo != null) && Bag.ContainsProperty(Tag);
                return shouldFormat ? _formatInfo.FormatValue(unformattedValue, !IsWritable) : unformattedValue;
            }
        }

        /// <summary>
        /// Returns the associated FormatInfo with this model.
        /// </summary>
        protected FormatInfo FormatInfo
        {
            get { return _formatInfo; }
        }

        /// <summary>
        /// Returns the suffix for the property.  May be null.
        /// </summary>
        public string Suffix
        {
            // Only number formats carry units; any other format, or none, yields null.
            get { return _formatInfo is NumberFormatInfo ? ((NumberFormatInfo)_formatInfo).Units : null; }
        }

        /// <summary>
        /// Template to use when displaying this property model.
        /// </summary>
        public override TemplateType Template
        {
            get
            {
                // Multiline formats override the row template regardless of what the base would
                // choose.
                if (_formatInfo is MultilineFormatInfo)
                    return TemplateType.MultilineRow;
                else
                    return base.Template;
            }
        }
    }
}
