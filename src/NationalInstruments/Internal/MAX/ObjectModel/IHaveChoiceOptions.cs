/*
 * Gives a model a readable and replaceable ChoiceOptionList.
 */
using NationalInstruments.Internal.MAX.ObjectModel;
namespace NationalInstruments.Internal.MAX.ObjectModel
{
    public interface IHaveChoiceOptions
    {
        ChoiceOptionList ChoiceOptions { get; set; }
    }
}
