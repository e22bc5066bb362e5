/*
 * Message severities run from 0 to 2 in increasing seriousness.
 */
namespace NationalInstruments.Internal.Uixml
{
    public enum MessageSeverity
    {
        Information = 0,
        Warning = 1,
        Error = 2
    }
}
