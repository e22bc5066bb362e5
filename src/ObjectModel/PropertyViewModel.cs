/*
 * Shows a single property through one model, built from the definition's attribute as resolved
 * with the bag and from the optional custom factory. The model is registered with the group
 * manager on creation and unregistered on cleanup. Its presence or display changes are re-raised
 * as HasContentChanged. When delayed loading ends, a loading placeholder that is still showing is
 * swapped for the final placeholder text.
 */
using System.ComponentModel;
using System.Collections.Generic;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    public class PropertyViewModel : PropertyViewModelBase
    {
        private SimplePropertyModel _model;

        internal PropertyViewModel(PropertyBag bag, PropertyDefinition definition, SysApiPropertyGroupManager manager, CustomPropertyModelFactory customModelFactory)
            : base(bag, definition, manager)
        {
            _model = CreateModel(definition.GetSysAttrWithIndex(bag), customModelFactory);
            // SetupModel subscribes through the _model field rather than its argument, so the
            // field must be assigned first, as here.
            SetupModel(_model);
        }

        protected override void Cleanup()
        {
            if (_model != null)
            {
                // CleanupModel also reads _model, so the field is nulled only afterwards; the null
                // check makes repeated cleanup a no-op.
                CleanupModel(_model);
                _model = null;
            }
        }

        protected override void SetupModel(SimplePropertyModel model)
        {
            base.SetupModel(model);

            _model.PropertyChanged += Model_PropertyChanged;
        }

        protected override void CleanupModel(SimplePropertyModel model)
        {
            base.CleanupModel(model);

            _model.PropertyChanged -= Model_PropertyChanged;
        }

        protected override void OnDoneLoadingDelayedProperties()
        {
            // Only a placeholder still showing the loading text is replaced, so any other
            // placeholder set meanwhile is kept; hidden models keep theirs.
            var singleValueModel = _model as SingleValuePropertyModel;

            // If a single value model is loading a delayed prop, update the placeholder text
            if (_model.ShouldDisplay && 
                singleValueModel != null && 
                singleValueModel.PlaceHolderText == UixmlStringLibrary.PropertyLoading)
                singleValueModel.PlaceHolderText = PropertyDefinition.PlaceholderText ?? UixmlStringLibrary.PropertyUnknown;

            var choiceModel = _model as ChoicePropertyModel;

            // Disable the PlaceHolderOverridesValue flag now that we've loaded all delayed properties.
            // For more on this flag, see the SetupModel function.
            if (choiceModel != null)
                choiceModel.PlaceHolderOverridesValue = false;
        }
                
        
        /// <summary>
        /// The associated model containing all the property's traits.
        /// </summary>
        public SimplePropertyModel Model { get { return _model; } }

        /// <summary>
        /// Returns an enumerable of all applicable tags - used to alert containers of the valid tags they should register for
        /// </summary>
        public override IEnumerable<AttributeTag> ApplicableTags
        {
            get
            {
                var sysApiModel = _model as SysApiPropertyModel;
                // Models that are not SysApiPropertyModel contribute no tags, so containers
                // register nothing for them.
                return sysApiModel != null ? sysApiModel.ApplicableTags : new AttributeTag[] { };
            }
        }

        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsPresent" || e.PropertyName == "ShouldDisplay")
                OnHasContentChanged();
        }

        /// <summary>
        /// Returns whether the underlying model is present or not.
        /// </summary>
        public override bool HasContent
        {
            // Both conditions are needed; a present but hidden property, or a displayed but absent
            // one, counts as no content.
            get { return _model.IsPresent && _model.ShouldDisplay; }
        }
    }
}
