using NationalInstruments.Internal.MAX.ObjectModel;
using System;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// A format info for values displayed as multiline text.
    /// </summary>
    internal class MultilineFormatInfo : FormatInfo
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static readonly MultilineFormatInfo Instance = new MultilineFormatInfo();

        private MultilineFormatInfo(){}

        /// <inheritdoc />
        public override bool DefinesReadonlyFormat
        {
            get { return false; }
        }

        /// <inheritdoc />
        public override string TemplatePrefix
        {
            get { return "Multiline"; }
        }

        /// <inheritdoc />
        public override string FormatValue(Object value, bool isReadonly)
        {
            return value == null ? String.Empty : value.ToString();
        }
    }
}
