using NationalInstruments.Internal.MAX.ObjectModel;
using System;
using System.Globalization;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// A format info that formats values using a map.
    /// </summary>
    internal class MappingFormatInfo : FormatInfo
    {
        private ScaleInfo _scale;
        /// <summary>
        /// Constructs a MappingFormatInfo.
        /// </summary>
        /// <param name="mapChoices">The choices of the map format info.</param>
        /// <param name="scale">The scale to use, if any. Null for none.</param>
        public MappingFormatInfo(ChoiceOptionList mapChoices, ScaleInfo scale)
        {
            ChoiceOptions = mapChoices;
            _scale = scale;
        }

        /// <summary>
        /// Gets the choices used by this format info.
        /// </summary>
        public ChoiceOptionList ChoiceOptions { get; private set; }

        /// <inheritdoc />
        public override bool DefinesReadonlyFormat
        {
            get { return true; }
        }

        /// <inheritdoc />
        public override string TemplatePrefix
        {
            get { return null; }
        }

        /// <inheritdoc />
        public override string FormatValue(Object value, bool isReadonly)
        {
            Object scaled = value;

            //Check to see if the value is in an enumeration
            if (isReadonly)
            {
                //Perform a lookup for options for this value
                var foundOption = ChoiceOptions.FindOptionForValue(value);
                //If there was a match then we will display the caption
                if (foundOption != null)
                {
                    return foundOption.Caption;
                }
                if (_scale != null)
                {
                    scaled = _scale.ScaleValue(scaled);
                }
            }
            
            return FormatHelper(scaled, isReadonly);
        }

        /// <summary>
        /// Formats the pre-scaled, pre-mapped value.
        /// </summary>
        /// <param name="value">The value the convert to a string.</param>
        /// <param name="isReadonly">Whether or not the value is readonly.</param>
        /// <returns>A formatted string from the given value.</returns>
        protected virtual string FormatHelper(Object value, bool isReadonly)
        {
            //Just convert to string
            return Convert.ToString(value, CultureInfo.CurrentUICulture);
        }
    }
}
