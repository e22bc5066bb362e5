/*
 * Version components numbered 0 to 2, from Major down to Update.
 */
namespace NationalInstruments.Internal.Uixml
{
    public enum ComponentVersionLevel
    {
        Major = 0,
        Minor = 1,
        Update = 2
    }
}
