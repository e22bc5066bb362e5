/*
 * Base class for every property model: it holds the display and write state that the rules engine
 * and the group manager set, leaves presence to subclasses, and raises PropertyChanged when a state
 * really changes, so view models can turn "IsPresent" and "ShouldDisplay" changes into content
 * changes.
 */
using System.ComponentModel;

namespace NationalInstruments.Internal.MAX.ObjectModel
{
	/// <summary>
	/// A property model with display, write and presence state.
	/// </summary>
	abstract public class SimplePropertyModel : IPropertyModel, INotifyPropertyChanged
	{
		private bool _shouldDisplay = true;
		private bool _isWritable;

		/// <summary>
		/// Whether the device currently exposes a value for the property.
		/// </summary>
		abstract public bool IsPresent { get; }

		/// <summary>
		/// Whether the user interface element should be visible.
		/// </summary>
		public bool ShouldDisplay
		{
			get
			{
				return _shouldDisplay;
			}
			set
			{
				if (value != _shouldDisplay)
				{
					_shouldDisplay = value;
					OnPropertyChanged("ShouldDisplay");
				}
			}
		}

		/// <summary>
		/// Whether the property is writable.
		/// </summary>
		virtual public bool IsWritable
		{
			get
			{
				return _isWritable;
			}
			set
			{
				if (value != _isWritable)
				{
					_isWritable = value;
					OnPropertyChanged("IsWritable");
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
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
