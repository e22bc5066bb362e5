/*
 * Formats byte counts for read-only display by rescaling them to the largest fitting unit, showing
 * about three significant digits; editable values fall back to plain ToString. FormatHelper picks
 * the starting unit from OriginalUnits, and FormatBytes does the scaling, rounding and unit lookup
 * against a static unit table.
 */
using System;

using NationalInstruments;
using NationalInstruments.Internal.MAX.ObjectModel;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Handles formatting for bytes.
    /// </summary>
	internal class ByteFormatInfo : MappingFormatInfo
	{
		#region Overrides

		/// <summary>
		/// The default constructor initializes the value translator to
		/// use the default, static ByteUnitScaleTranslator.
		/// </summary>
        /// <param name="mapChoices">The list of choices for this editor.</param>
        /// <param name="scale">The scaleInfo to be used for this editor.</param>
        public ByteFormatInfo(ChoiceOptionList mapChoices, ScaleInfo scale)
            : base(mapChoices, scale)
		{
		}

        /// <summary>
        /// Original units from the uixml file.
        /// </summary>
        public string OriginalUnits
        {
            get;
            set;
        }

		/// <summary>
		/// Changes the default formatting for read only props.
		/// </summary>
		/// <param name="value">The value to be formatted as a string.</param>
        /// <param name="isReadonly">If in readonly mode</param>
        /// <returns>The formatted value as a string.</returns>
		protected override string FormatHelper(object value, bool isReadonly)
		{
			// Only read-only values whose units are BYTES, KB or MB (compared ignoring case) are
			// rescaled; any other units, including null, and every editable value use
			// value.ToString().
			if (isReadonly)
            {
                try
                {
                    if (String.Equals(OriginalUnits, "BYTES", StringComparison.OrdinalIgnoreCase))
                    {
                        return FormatBytes(value, 0);
                    }
                    else if (String.Equals(OriginalUnits, "KB", StringComparison.OrdinalIgnoreCase))
                    {
                        return FormatBytes(value, 1);
                    }
                    else if (String.Equals(OriginalUnits, "MB", StringComparison.OrdinalIgnoreCase))
                    {
                        return FormatBytes(value, 2);
                    }
                }
                catch (InvalidCastException)
                {
                    // Value isn't a number.  Just call .ToString();
                }
            }

			return value.ToString();
		}

		#endregion

        #region Helper Functions

        private string FormatBytes(object value, int startingUnitIndex)
        {
            try
            {
                double currentNum = Convert.ToDouble(value);
                int currentUnitIndex = startingUnitIndex;
                // Divides by 1024 while the number exceeds 1000, stopping at TB. Example: 1536
                // bytes becomes 1.5 KB. Because the test is against 1000, 1010 bytes becomes about
                // 0.986 KB and prints as 0.99.
                while (currentNum > 1000.0 && currentUnitIndex < _byteUnitScale.Length - 1)
                {
                    currentNum /= 1024.0;
                    ++currentUnitIndex;
                }

                // Bytes are always integers.
                string numberString;
                // Examples: 50000 bytes scales to about 48.83 KB, takes the last branch and prints
                // 48.8; 102350 bytes scales to about 99.95 KB and prints 100. Unscaled byte counts
                // always print as whole numbers.
                if (currentUnitIndex == 0 || currentNum >= 99.95)
                {
                    // Round to whole numbers when the number is greater than 99.95, there's
                    // no more room for another digit.  Rounding up at 99.95 allows us to roll
                    // over to the next unit condition (99.95 is less than 100, which will format to 100.00
                    // when rounding up to 2 decimal places.
                    numberString = currentNum.ToString("0");
                }
                else if (currentNum < 9.995)
                {
                    // Round to 2 decimal places when the number is less than 9.995, we need
                    // to keep two digits after the decimal point.  Rounding up at 9.995 allows us
                    // to get 10.00 instead of 9.999 when rounding up to 2 decimal places.
                    numberString = currentNum.ToString("0.00");
                }
                else
                {
                    // When the number is greater than or equal to 9.995 but less than 100, we only need
                    // one digit after the decimal point.  This is equivalent to rounding up at .995.
                    numberString = currentNum.ToString("00.0");
                }
                            
                string unit;
                // The singular unit is used only for exactly one unscaled byte; every other value
                // takes the table entry for the unit it reached.
                if (currentUnitIndex == 0 && currentNum == 1)
                {
                    unit = UixmlStringLibrary.ByteUnitsByte;               
                }
                else
                {
                    unit = _byteUnitScale[currentUnitIndex];
                }

                return numberString + unit;
            }
            catch (FormatException)
            {
                return value == null ? String.Empty : value.ToString();
            }
        }

        #endregion

        #region Statics

        /// <summary>
        /// Filled once, when the type is initialized, so these unit strings follow the culture in
        /// effect at that moment, while the singular unit is looked up on every call. The index
        /// order must match the starting indexes used in FormatHelper: 0 for bytes, 1 for KB, 2 for
        /// MB.
        /// </summary>
        private static readonly string[] _byteUnitScale =
        {
            UixmlStringLibrary.ByteUnitsBytes,
            UixmlStringLibrary.ByteUnitsKB,
            UixmlStringLibrary.ByteUnitsMB,
            UixmlStringLibrary.ByteUnitsGB,
            UixmlStringLibrary.ByteUnitsTB
        };

        #endregion
    }
}
