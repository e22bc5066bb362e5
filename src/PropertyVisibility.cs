/*
 * Of these, only Hidden makes RulesEngine stop displaying a model.
 */
namespace NationalInstruments.Internal.Uixml
{
    public enum PropertyVisibility
    {
        Visible, 
        AlwaysVisible,
        Hidden
    }
}
