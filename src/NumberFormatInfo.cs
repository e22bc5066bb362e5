using NationalInstruments.Internal.MAX.ObjectModel;
using System;
using System.Globalization;
using System.Text;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Data structure used to specify the formatting for numerics.
    /// </summary>
    internal class NumberFormatInfo : MappingFormatInfo
    {
        /// <summary>
        /// Constructs a number-based format info.
        /// </summary>
        public NumberFormatInfo(ChoiceOptionList mapChoices, ScaleInfo scale)
            : base(mapChoices, scale){}

        /// <summary>
        /// Precision to use. If precision can't be determined, it should be less than zero.
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// Zero fill width. If padding is 0 no padding or formatting characters are inserted.
        /// If padding is 1 "0.000" or "000" will be inserted. If padding is 2 "00.000" or "00" 
        /// will be inserted and so on.
        /// </summary>
        public int Padding { get; set; }

        /// <summary>
        /// Width to use. If the width is available, the integer part 
        /// of the number is included with it's digits counted against the specified maximum. The 
        /// remaining characters will make up the precision, which will overwrite the "precision"
        /// attribute if present. If the width is not available, the 
        /// old format rules get followed. Type numeric, optional attribute, default 0 or -1. If 0,
        /// then this isn't enforced. If -1, then the number will not be passed through the number 
        /// formatting string and will be converted with the native DotNet Convert class, and the 
        /// content will be displayed as-is with no padding. 
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// NOT GUARANTEED UNIQUE! Units to append to the end of the number. Defaults to empty. Type string, optional 
        /// attribute, default "".
        /// </summary>
        public String Units { get; set; }

        /// <inheritdoc />
        protected override String FormatHelper(Object value, bool isReadonly)
        {
            String retVal = null;
            //The default unit is not affected by padding (whatever it was before this logic was centralized was a bug)
            int padding = Padding;
            //The default precision that is taken from the C# runtime is only used if the precision given by the UI bindings is bad
            //Also, the precision is now affected by the padding (you get an exception if a format specifier has more than one . character)
            int precision = Precision;
            try
            {
                if (Width > 0)
                {
                    //Handle case of int specially
                    if (value is Int32 || value is UInt32)
                    {
                        padding = Width;
                    }
                    else
                    {
                        try
                        {
                            //Other cases, how many decimal digits are before the decimal point?
                            int intDigits = (int)Math.Log10(Math.Abs(Convert.ToDouble(value))) + 1;
                            //Adjust the precision accordingly
                            //Precision it is the maximum allowed of the total width left after including integer digits
                            precision = Math.Max((Width - intDigits), 0);
                            //Disable padding in this mode
                            padding = -1;
                        }
                        catch (InvalidCastException)
                        {
                            //Whatever, this just means that the value type didn't match but the width is still set etc etc
                        }
                    }
                }

                //We must be given an explicit precision when this function is called,
                //otherwise, we have to guess what one might be...
                int compPrecision = precision < 0 ? calculateDefaultPrecision(value) : precision;

                if (padding > 0)
                {
                    var formatStr = new StringBuilder();
                    //Prepend a 0 for every digit of padding
                    formatStr.Append('0', padding);
                    //Add the decimal point
                    formatStr.Append('.');
                    //Add a 0 for every digit of precision
                    formatStr.Append('0', compPrecision);
                    //Handle ints as a special case
                    if (value is Int32)
                    {
                        retVal = ((Int32) value).ToString(formatStr.ToString());
                    }
                    else if (value is UInt32)
                    {
                        retVal = ((UInt32)value).ToString(formatStr.ToString());
                    }
                    else
                    {
                        try
                        {
                            retVal = Convert.ToDouble(value).ToString(formatStr.ToString());
                        }
                        catch (InvalidCastException)
                        {
                            //Don't do anything, this is just so strings/nulls/etc don't throw
                        }
                    }
                }
                else
                {
                    //If the width not given, then modify the culture so there's no group separators
                    CultureInfo cult = (CultureInfo) CultureInfo.CurrentUICulture.Clone();
                    cult.NumberFormat.NumberGroupSeparator = "";
                    //Now this one should take in culture settings into account for the output format, according to the old code
                    retVal = String.Format(cult, "{0:N" + compPrecision + "}", value);
                }
            }
            catch (FormatException)
            {
                //This just means the input was bad
            }
            //If the number formatting failed some reason, just output a flat string
            if (String.IsNullOrEmpty(retVal))
            {
                retVal = Convert.ToString(value, CultureInfo.CurrentUICulture);
            }

            //If this is a readonly value, add the units string
            if (isReadonly && !string.IsNullOrEmpty(retVal))
                retVal += Units;

            return retVal;
        }
        
        
        /// <summary>
        /// When the precision wasn't specified, this function is called to determine a precision
        /// to use for the formatting. It's taken from the old label converter code (most of it at least).
        /// </summary>
        /// <param name="value">The value to guess the format precision for.</param>
        /// <returns>The best guess of what the precision should be for</returns>
        private int calculateDefaultPrecision(object value)
        {
            //Handle case of int specially
            if (value is Int32 || value is UInt32)
            {
                return 0;
            }
            
            try
            {
                double val = Convert.ToDouble(value);
                
                //We need a very precise value here for this to work right, the max observed precision issue
                     // on a TClk value was 1 nanosecond
                string stringVal = val.ToString("F6", CultureInfo.InvariantCulture);
                int decimalIndex = stringVal.IndexOf('.');
                if (decimalIndex != -1)
                {
                    //Now we count backwards from the end until we
                    //get to a no-zero number, then say THAT'S our 
                    //precision
                    for (int i = stringVal.Length - 1; i > decimalIndex; i--)
                    {
                        if (stringVal[i] != '0')
                        {
                            return i - decimalIndex;
                        }
                    }
                }
                //Otherwise the answer is 1
                return 1;
            }
            catch(InvalidCastException)
            {
                //This just means the input was never a number
            }

            //Som number formatting failed for some reason, just format it as a decimal
            //Number
            return 0;
        }
    }
}
