/*
 * Four modes for handling delayed updates. Each has a fixed value from 0 to 3, so stored numbers
 * stay stable if members are reordered.
 */
namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// RevertModes - object reverts on delayed update, 
    ///               object ignores delayed update,
    ///               object repopulates at delayed update.
    /// </summary>
    public enum RevertMode
    {
        IgnoreDelayed = 0,
        PopulateDelayed = 1,
        RefreshDelayed = 2,
        KeepChangesRefreshDelayed = 3
    }
}
