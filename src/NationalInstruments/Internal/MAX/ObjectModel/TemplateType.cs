/*
 * Lists the row template kinds, one for each layout used to show a property value.
 */
using NationalInstruments.Internal.MAX.ObjectModel;

namespace NationalInstruments.Internal.MAX.ObjectModel
{
    public enum TemplateType
    {
        BoolRow,
        DefaultRow,
        ChoiceRow,
        MultilineRow,
        IPAddressRow,
        DefaultIntegerRow,
        DefaultUnsignedIntegerRow,
        DefaultDoubleRow,
        NumericRangeRow,
        DateTimeRow
    }
}
