/*
 * Wraps a command definition for binding. Caption, description, action and default flag are read
 * straight from the definition on each access. Visibility and enablement are copied once at
 * construction and afterwards change only through the internal setters. Those setters raise
 * PropertyChanged only when the stored value really changes, so callers may assign repeatedly
 * without flooding listeners.
 */
using System.ComponentModel;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// Used in the property viewmodel that has an associated command with it
    /// </summary>
    public class CommandModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Local copies seeded from the definition; later changes here do not write back into the
        /// definition.
        /// </summary>
        private bool _isVisible;
        private bool _isEnabled;
        private CommandDefinition _commandDefinition;

        /// <summary>
        /// Default constructor - assigns the ModelModel to _model value
        /// </summary>
        /// <param name="commandDefinition"></param>
        public CommandModel(CommandDefinition commandDefinition)
        {
            _commandDefinition = commandDefinition;
            _isVisible = commandDefinition.IsVisible;
            _isEnabled = commandDefinition.IsEnabled;
        }

        /// <summary>
        /// The definition of the command.
        /// </summary>
        public CommandDefinition CommandDefinition { get { return _commandDefinition; } }

        /// <summary>
        /// Caption of the command
        /// </summary>
        public string Caption { get { return _commandDefinition.Caption; } }

        /// <summary>
        /// Description of the command
        /// </summary>
        public string Description { get { return _commandDefinition.Description; } }

        /// <summary>
        /// The action said command will perform
        /// </summary>
        public CommandAction Action { get { return _commandDefinition.Action; } }

        /// <summary>
        /// Whether the command is the default command or not for the associated property model
        /// </summary>
        public bool RunAsDefault { get { return _commandDefinition.RunAsDefault; } }

        /// <summary>
        /// Event indicating that the command must be visible
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // When an action exists, the command shows only if both the stored flag and the
                // action's validity allow it; with no action the stored flag alone decides. The
                // setter notifies only on the stored flag, so a change in the action's validity
                // alone raises no IsVisible notification.
                if (_commandDefinition.Action != null)
                    return _isVisible && _commandDefinition.Action.IsValid;
                return _isVisible;
            }
            internal set
            {
                // Comparing first keeps a repeated assignment, such as setting true twice, from
                // raising a second change notification.
                if (value != _isVisible)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        /// <summary>
        /// Event indicating that the command must be enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            internal set
            {
                // Same guard as for visibility: only a real change is reported to bound views.
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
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
