/*
 * Holds the displayed state of one group message. Text, visibility and severity are copied from
 * the definition once and afterwards change only through internal setters. Each setter raises
 * PropertyChanged with its own property name when the value actually differs. GroupViewModel
 * listens for IsVisible here to keep its HasMessages flag current.
 */
using System.ComponentModel;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// View model for messages.  Holds the message, severity, and visibility of a given message.
    /// </summary>
    public class MessageModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Local copies; changing them does not alter the definition, which stays available
        /// unchanged through MessageDefinition.
        /// </summary>
        private string _message;
        private bool _isVisible;
        private MessageSeverity _severity;
        private MessageDefinition _messageDefinition;

        /// <summary>
        /// Default constructor - assigns the ModelModel to _model value
        /// </summary>
        /// <param name="messageDefinition"></param>
        public MessageModel(MessageDefinition messageDefinition)
        {
            // The definition is kept for reference; the three values below are snapshots of it
            // taken at construction.
            _messageDefinition = messageDefinition;
            _message = messageDefinition.Message;
            _isVisible = messageDefinition.IsVisible;
            _severity = messageDefinition.Severity;
        }

        /// <summary>
        /// The definition of the message.
        /// </summary>
        public MessageDefinition MessageDefinition { get { return _messageDefinition; } }

        /// <summary>
        /// Text value of the message
        /// </summary>
        public string Message
        {
            get { return _message; }
            internal set
            {
                // String comparison is by value, so assigning equal text again raises no
                // notification.
                if (value != _message)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Whether or not the message is visible
        /// </summary>
        public bool IsVisible
        {
            get { return _isVisible; }
            internal set
            {
                // Visibility changes are the ones GroupViewModel turns into HasMessages
                // notifications.
                if (value != _isVisible)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Severity/type of message
        /// </summary>
        public MessageSeverity Severity
        {
            get { return _severity; }
            internal set
            {
                // Same guard for severity, so only a real change notifies listeners.
                if (value != _severity)
                {
                    _severity = value;
                    OnPropertyChanged("Severity");
                }
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies clients that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property that changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // There is no need to carry out work until the last member of the event handler list is removed. 
            //
            // If PropertyChanged comes back as null then there are no listeners (clients) and therefore no
            // work is carried out. 
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
