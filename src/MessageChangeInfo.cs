namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Change info for a specific message.
    /// </summary>
    internal class MessageChangeInfo : ChangeInfo
    {
        /// <summary>
        /// Gets or sets whether or not the message is visible by default.
        /// </summary>
        public bool DefaultIsVisible { get; set; }

        /// <summary>
        /// Gets or sets the default serverity of the message.
        /// </summary>
        public MessageSeverity DefaultSeverity { get; set; }

        /// <summary>
        /// Gets or sets the default message to display.
        /// </summary>
        public string DefaultMessage { get; set; }

        /// <summary>
        /// Gets whether or not the message is visible.
        /// </summary>
        public bool IsVisible { get { return GetValue(ChangeType.Visible, DefaultIsVisible); } }

        /// <summary>
        /// Gets the severity of the message.
        /// </summary>
        public MessageSeverity Severity { get { return GetValue(ChangeType.Severity, DefaultSeverity); } }

        /// <summary>
        /// Gets the message to display.
        /// </summary>
        public string Message { get { return GetValue(ChangeType.Caption, DefaultMessage); } }

        /// <summary>
        /// Stores the default from the given message, if defaults haven't already been loaded.
        /// Future messages will not modify the defaults.
        /// </summary>
        /// <param name="message">The message to store the defaults from.</param>
        public void SaveDefaultsIfNeeded(MessageDefinition message)
        {
            if (!DefaultValuesSet)
            {
                DefaultIsVisible = message.IsVisible;
                DefaultSeverity = message.Severity;
                DefaultMessage = message.Message;
                DefaultValuesSet = true;
            }
        }
    }
}
