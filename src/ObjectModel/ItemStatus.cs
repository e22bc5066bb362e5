/*
 * Load and presence state of an item. Present and NotPresent mark a completely loaded item,
 * Initializing means information is still loading, and Simulated and Unknown cover the remaining
 * cases.
 */
namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    public enum ItemStatus
    {
        // The item is present and is completely loaded
        Present,

        // The item is not present and is completely loaded
        NotPresent,

        // Information on this item is still loading
        Initializing,

        // The device is simulated
        Simulated,

        // The service owning the item is not responding or category is unknown.
        Unknown
    }
}
