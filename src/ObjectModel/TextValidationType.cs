/*
 * The numeric kinds text input can be validated against, with fixed values 0 to 2.
 */
using System;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// TextValidationTypes - Unsigned Integers, Integers, and Double
    /// </summary>
    public enum TextValidationType
    {
        UnsignedInteger = 0,
        Integer=1,
        Double=2
    }
}
