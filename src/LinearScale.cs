using System;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Linear scaling equation
    /// </summary>
    internal class LinearScale : ScaleInfo
    {
        /// <inheritdoc />
        public double Slope { get; set; }
        
        /// <inheritdoc />
        public double Offset { get; set; }

        /// <summary>
        /// Only value is scaled, units are not (if a value and a unit are fed in)
        /// </summary>
        public override Object ScaleValue(Object value)
        {
            try
            {
                double val = Convert.ToDouble(value);
                return Slope * val + Offset;
            }
            catch (FormatException)
            {
                //If the conversion failed, don't return rubbish
                return value;
            }
        }
    }
}
