namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// User interface (message content)
    /// </summary>
    public class MessageDefinition : DefinitionBase
    {
        /// <summary>
        /// Gets the message to be displayed
        /// </summary>
        public string Message { get; internal set; }

        /// <summary>
        /// Whether or not the UI message is visible
        /// </summary>
        public bool IsVisible { get; internal set; }

        /// <summary>
        /// Gets the severity level of the message
        /// </summary>
        public MessageSeverity Severity{ get; internal set; }
    }
}
