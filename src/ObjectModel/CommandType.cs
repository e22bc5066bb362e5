namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// Used for commands to tell the UI how to handle the command
    /// </summary>
    public enum CommandType
    {
        // Simple commands
        None = 0,

        // Default commands that will give the user the spinny
        Spinner = 1,

        // Commands that happen in the background without any mouth movement
        Background = 2
    }
}
