using NationalInstruments.Internal.Uixml.ObjectModel;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Change info for a specific property.
    /// </summary>
    internal class PropertyChangeInfo : ChangeInfo
    {
        /// <summary>
        /// Gets or sets the default caption for the property.
        /// </summary>
        public string DefaultCaption { get; set; }
        
        /// <summary>
        /// Gets or sets the default visibility for the property.
        /// </summary>
        public PropertyVisibility DefaultVisibility { get; set; }
        
        /// <summary>
        /// Gets or sets the default placeholder text for the property.
        /// </summary>
        public string DefaultPlaceHolderText { get; set; }
        
        /// <summary>
        /// Gets or sets whether or not the property is writable by default.
        /// </summary>
        public bool DefaultIsWritable { get; set; }

        /// <summary>
        /// Gets the caption of the property.
        /// </summary>
        public string Caption { get { return GetValue(ChangeType.Caption, DefaultCaption); } }

        /// <summary>
        /// Gets whether or not the property is writable;
        /// </summary>
        public bool IsWritable { get { return GetValue(ChangeType.Writable,  DefaultIsWritable);  } }

        /// <summary>
        /// Gets the visibility of the property. 
        /// </summary>
        /// <param name="property">The view model of the property.</param>
        /// <param name="placeholder">The outputted placeholder text for the property.</param>
        /// <returns>The visibility of the property.</returns>
        public PropertyVisibility GetVisibility(PropertyViewModelBase property, out string placeholder)
        {
            var propVisibility = GetValue(ChangeType.Visible, DefaultVisibility);
            if (propVisibility == PropertyVisibility.AlwaysVisible)
            {
                if (property.IsLoadingDelayedProperties)
                {
                    placeholder = UixmlStringLibrary.PropertyLoading; 
                    return propVisibility;
                }
                placeholder = DefaultPlaceHolderText ?? UixmlStringLibrary.PropertyUnknown;
                return propVisibility;
            }
            placeholder = null;
            return propVisibility;
        }

        /// <summary>
        /// Stores the defaults from the given property, if defaults haven't already been loaded.
        /// Future properties will not modify the defaults.
        /// </summary>
        /// <param name="property">The property to store the defaults from.</param>
        public void SaveDefaultsIfNeeded(PropertyDefinition property)
        {
            if (!DefaultValuesSet)
            {
                DefaultVisibility = property.Visibility;
                DefaultIsWritable = property.IsWritable;
                DefaultPlaceHolderText = property.PlaceholderText;
                DefaultCaption = property.Caption;
                DefaultValuesSet = true;
            }
        }
    }
}
