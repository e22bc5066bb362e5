/*
 * Shared base for property rows. It keeps the bag, definition and group manager, picks and
 * configures the model for a property, and registers or unregisters models with the manager.
 * Derived classes call CreateModel, then SetupModel, and call CleanupModel from Cleanup, which
 * Dispose runs. Delayed loading is a one-way state: it starts from the definition and, when
 * switched off, calls OnDoneLoadingDelayedProperties so derived classes can replace loading
 * placeholders. HasContent changes are announced both through HasContentChanged and through
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// Contains logic to handle a property model.
    /// </summary>
    public abstract class PropertyViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private PropertyBag _bag;
        private PropertyDefinition _propertyDefinition;
        private SysApiPropertyGroupManager _propertyManager;

        /// <summary>
        /// True while delayed properties are still loading; once it becomes false it never returns
        /// to true.
        /// </summary>
        private bool _isLoadingDelayedProperties;
        private string _caption;

        /// <summary>
        /// Returns whether the associated model matters or not.
        /// </summary>
        public abstract bool HasContent { get; }

        /// <summary>
        /// Returns an enumerable of all applicable tags - used to alert containers of the valid tags they should register for
        /// </summary>
        public abstract IEnumerable<AttributeTag> ApplicableTags { get; }

        /// <summary>
        /// Executes any needed logic for cleanup
        /// </summary>
        protected abstract void Cleanup();

        /// <summary>
        /// Updates our models placeholder text, and calls setup and cleanup on it.  This initial placeholder text
        /// was already set in the setup in case the model was not delayed.
        /// </summary>
        protected abstract void OnDoneLoadingDelayedProperties();

        /// <summary>
        /// Constructs a new property view model base instance.
        /// </summary>
        /// <param name="bag">Bag containing property values.</param>
        /// <param name="definition">Definition containing property values.</param>
        /// <param name="manager">Used to handle multiple events more efficiently.</param>
        public PropertyViewModelBase(PropertyBag bag, PropertyDefinition definition, SysApiPropertyGroupManager manager)
        {
            _bag = bag;
            _propertyDefinition = definition;
            _propertyManager = manager;

            // Delayed definitions start in the loading state. SetupModel reads this flag, so it
            // must be set before any model is set up.
            _isLoadingDelayedProperties = definition.IsDelayed;
            // PropertyDefinition reads the field assigned a few lines earlier, so that assignment
            // must stay first.
            _caption = PropertyDefinition.Caption;
        }

        /// <summary>
        /// Definition of the property, containing title, index, count, and so forth.
        /// </summary>
        public PropertyDefinition PropertyDefinition { get { return _propertyDefinition; } }

        /// <summary>
        /// Caption for the property, defined in the uixml for the group
        /// </summary>
        public string Caption 
        {
            get { return _caption; } 
            set
            {
                // Caption starts from the definition but can be overridden; only a real change is
                // announced.
                if (value != _caption)
                {
                    _caption = value;
                    OnPropertyChanged("Caption");
                }
            }
        }

        /// <summary>
        /// Releases any resources associated with the viewmodel.
        /// </summary>
        public void Dispose()
        {
            // Dispose only runs the derived Cleanup and keeps no disposed flag, so repeated calls
            // depend on Cleanup tolerating them.
            Cleanup();
        }

        /// <summary>
        /// Event for notifying when whether the viewmodel HasContent changes or not.
        /// </summary>
        public event EventHandler HasContentChanged;

        /// <summary>
        /// Listens for the associated model's events for HasContent changes, and pushes it up.
        /// </summary>
        protected virtual void OnHasContentChanged()
        {
            // The event fires before the PropertyChanged notification, so event subscribers see
            // the new state first.
            if (HasContentChanged != null)
                HasContentChanged(this, new EventArgs());

            OnPropertyChanged("HasContent");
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

        /// <summary>
        /// Creates a model, favoring the client provided model creation callback.
        /// </summary>
        /// <param name="valueTag">Tag to use for the model.</param>
        /// <param name="customModelFactory">Callback to be notified when creating models for properties the framework doesn't directly handle.</param>
        protected SimplePropertyModel CreateModel(AttributeTag valueTag, CustomPropertyModelFactory customModelFactory = null)
        {
            SimplePropertyModel model = null;
            
            // A custom factory gets first choice. It receives the definition and manager but not
            // valueTag, and returning null falls through to the built-in choices.
            if (customModelFactory != null)
                model = customModelFactory(_propertyDefinition, _propertyManager);

            if (model == null && _propertyDefinition.RangeInfo != null)
            {
                // The kind of range info selects the model. Attribute lists, bitsets, constant
                // options and delimited lists all become choice models with the invalid-selection
                // text, and a delimited list with null or empty separators gets an empty separator
                // array. A min/max range becomes a ContinuousRangePropertyModel with its bound
                // tags and fixed bounds copied over.
                model = _propertyDefinition.RangeInfo.Visit<SimplePropertyModel>
                (
                    new RangeInfoVisitor<SimplePropertyModel>
                    {
                        AttributeListRangeInfoCase = info => 
                            new ChoicePropertyModel(_bag, valueTag, info.SysAttr, info.Count)
                            { InvalidOptionString = UixmlStringLibrary.InvalidSelection },

                        BitsetRangeInfoCase = info => 
                            new ChoicePropertyModel(_bag, valueTag, info.SysAttr + info.Index)
                            { InvalidOptionString = UixmlStringLibrary.InvalidSelection },

                        ConstOptionsRangeInfoCase = info => 
                            new ChoicePropertyModel(_bag, valueTag, info.Options)
                            { ExpectedChoiceType = _propertyDefinition.ExpectedType, InvalidOptionString = UixmlStringLibrary.InvalidSelection},

                        DelimitedListRangeInfoCase = info => 
                            new ChoicePropertyModel(_bag, valueTag, info.SysAttr + info.Index, 
                                string.IsNullOrEmpty(info.Separators) ? new char[0] : info.Separators.ToCharArray())
                            { ExpectedChoiceType = _propertyDefinition.ExpectedType, InvalidOptionString = UixmlStringLibrary.InvalidSelection},

                        MinMaxRangeInfoCase = info => 
                            new ContinuousRangePropertyModel(_bag, valueTag, _propertyDefinition.FormatInfo) 
                            { 
                                MinTag = info.MinTag, 
                                MaxTag = info.MaxTag, 
                                MinValue = info.MinValue, 
                                MaxValue = info.MaxValue
                            },
                    }
                );
        }

            // If no model has been made yet, format info decides between a formatted model and a
            // plain single-value one.
            if (model == null)
            {
                if (PropertyDefinition.FormatInfo != null)
                    model = new FormattedPropertyModel(_bag, valueTag, PropertyDefinition.FormatInfo);
                else
                    model = new SingleValuePropertyModel(_bag, valueTag);
            }

            var singleValue = model as SingleValuePropertyModel;
            // Every single-value model, custom ones included, gets ValueIsUndefined as its
            // undefined test.
            if (singleValue != null)
                singleValue.UndefinedValuePredicate = ValueIsUndefined;

            // Writability and display come from the definition and overwrite whatever a custom
            // factory set.
            model.IsWritable = PropertyDefinition.IsWritable;
            model.ShouldDisplay = PropertyDefinition.Visibility != PropertyVisibility.Hidden;
            return model;
        }

        /// <summary>
        /// Adds properties to and initializes the model. Hooks up models to placeholders when delayed properties are needed.
        /// </summary>
        /// <param name="model">Model to setup.</param>
        protected virtual void SetupModel(SimplePropertyModel model)
        {
            var sysApiModel = model as SysApiPropertyModel;
            if (sysApiModel != null)
            {
                // Only SysApiPropertyModel instances are registered with the manager; other models
                // get no placeholder or choice setup at all.
                _propertyManager.AddPropertiesToModel(sysApiModel);

                var singleValueModel = model as SingleValuePropertyModel;
                // Placeholders are set only for always-visible properties: the loading text while
                // delayed, otherwise the definition's placeholder or the unknown-property text.
                if (singleValueModel != null)
                {
                    // Setup the placeholder (but not for groups of single value model, since they may want to hide the placeholder)
                    if (PropertyDefinition.Visibility == PropertyVisibility.AlwaysVisible)
                        singleValueModel.PlaceHolderText = _isLoadingDelayedProperties ?
                            UixmlStringLibrary.PropertyLoading :
                            (PropertyDefinition.PlaceholderText ?? UixmlStringLibrary.PropertyUnknown);
                
                    // Special casing for delayed choice models
                    var choiceModel = model as ChoicePropertyModel;
                    if (choiceModel != null)
                    {
                        // The loading override applies only when the property is still in the
                        // delayed state and the bag already holds its attribute, so that initial
                        // value is not shown as a selection yet.
                        if (_isLoadingDelayedProperties && _propertyDefinition.IsDelayed && _bag.ContainsProperty(_propertyDefinition.SysAttr))
                        {
                            // Because this is a delayed model, the initial value being defined is meaningless.
                            // Therefore:
                            // 1) Set the placeholder to a "Loading..." value
                            choiceModel.PlaceHolderText = UixmlStringLibrary.PropertyLoading;

                            // 2) Hook a flag up that always defaults to true, but will default to false once we finish loading delayed props
                            // This informs the underlying choice collection that there is no selected value, and will clear the selection.
                            // We don't want to allow the underlying view to display the "Loading..." placeholder string as a valid selection.
                            choiceModel.PlaceHolderOverridesValue = true;
                        }
                        // With a mapping format, its choice options are handed to the choice
                        // model, whether delayed or not.
                        var mappingFormat = PropertyDefinition.FormatInfo as MappingFormatInfo;
                        if (mappingFormat != null)
                            choiceModel.ChoiceOptions = mappingFormat.ChoiceOptions;
                    }
                }
            }
        }

        /// <summary>
        /// Removes properties from and terminates the model.
        /// </summary>
        /// <param name="model">Model to teardown.</param>
        protected virtual void CleanupModel(SimplePropertyModel model)
        {
            var sysApiModel = model as SysApiPropertyModel;
            // Mirrors SetupModel: only SysApiPropertyModel instances were registered, so only they
            // are removed.
            if (sysApiModel != null)
                _propertyManager.RemovePropertiesFromModel(sysApiModel);
        }

        /// <summary>
        /// Whether we are in the delayed state or not.
        /// </summary>
        public bool IsLoadingDelayedProperties
        {
            get { return _isLoadingDelayedProperties; }
            set
            {
                // Only the switch from true to false acts. Setting true later, or false again, is
                // ignored, so OnDoneLoadingDelayedProperties runs at most once per instance.
                if (_isLoadingDelayedProperties && !value)
                {
                    _isLoadingDelayedProperties = value;
                    OnDoneLoadingDelayedProperties();
                }
            }
        }

        private bool ValueIsUndefined(object value)
        {
            // Null always counts as undefined, even without an UndefinedIf value.
            if (value == null)
                return true;

            if (PropertyDefinition.UndefinedIf == null)
                return false;

            try
            {
                // UndefinedIf is converted to the value's runtime type and compared. For example,
                // if UndefinedIf holds the string "0" and the value is an int 0, ChangeType gives
                // 0 and CompareTo returns 0, so the value is undefined.
                return ((IComparable)Convert.ChangeType(PropertyDefinition.UndefinedIf, value.GetType(), CultureInfo.InvariantCulture))
                    .CompareTo(value) == 0;
            }
            catch (FormatException)
            {
                // Only FormatException is caught. Text that cannot be parsed into the value's type
                // makes the value count as defined, while other conversion exceptions reach the
                // caller.
                return false;
            }
        }
    }
}
