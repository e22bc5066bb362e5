/*
 * Shows one table column: a property repeated once per index, with one model per index held in an
 * observable collection whose length follows a count attribute in the bag. The first model is
 * created up front and reused for index 0. Further models are created for the tag offset by their
 * index as the count grows, and are removed from the end as it shrinks. Crossing between an empty
 * and a non-empty list, or a change in a child's presence or display flag, is raised as
 * HasContentChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    public class PropertyArrayViewModel : PropertyViewModelBase
    {
        private ObservableCollection<SysApiPropertyModel> _models;
        private AttributeTag _countTag;
        private PropertyBag _bag;

        private SysApiPropertyModel _firstModel;
        private string _tableID;

        internal PropertyArrayViewModel(PropertyBag bag, PropertyDefinition definition, SysApiPropertyGroupManager manager, AttributeTag countTag, string tableID)
            : base(bag, definition, manager)
        {
            _bag = bag;
            _countTag = countTag;
            _tableID = tableID;
            _models = new ObservableCollection<SysApiPropertyModel>();

            // Create the first model before messing with the Count property, so that it is properly categorized in the SysApiPropertyGroupManager
            _firstModel = CreateModel(PropertyDefinition.SysAttr) as SysApiPropertyModel;
            // The initial sizing runs before the bag handlers are attached, so it raises no
            // HasContentChanged.
            ResizeModelList();

            _bag.PropertyChanged += Bag_PropertyChangedOrAdded;
            _bag.PropertyAdded += Bag_PropertyChangedOrAdded;
        }

        void Bag_PropertyChangedOrAdded(object sender, PropertyEventArgs e)
        {
            // Other tags are ignored. For the count tag, HasContentChanged is raised only when
            // ResizeModelList reports a move to or from an empty list.
            if (e.TagID == _countTag && ResizeModelList())
                OnHasContentChanged();
        }

        /// <summary>
        /// Ensures that the count of the models is meeting the count tag value.
        /// </summary>
        /// <returns>True if the list went from empty to non-empty or back.</returns>
        private bool ResizeModelList()
        {
            var oldCount = _models.Count;
            var newCount = DetermineCount(_bag, _countTag);
            var emptinessChanged = false;

            // Shrinking removes from the end, so the surviving indexes keep their models; for
            // example going from 3 to 1 cleans up and removes indexes 2 and then 1.
            if (newCount < oldCount)
            {
                for (var i = _models.Count - 1; i >= newCount; i--)
                {
                    var model = _models[i];
                    CleanupModel(model);
                    _models.RemoveAt(i);
                }

                emptinessChanged = newCount == 0;
            }
            else if (newCount > oldCount)
            {
                // Growing starts at the current length; for example going from 0 to 2 adds
                // _firstModel at index 0 and a new model for the tag plus 1 at index 1, then
                // returns true.
                for (var i = _models.Count; i < newCount; i++)
                {
                    // Create a new model, using the _firstModel for the first index
                    var model = i == 0 ? _firstModel :
                        CreateModel(PropertyDefinition.SysAttr + i) as SysApiPropertyModel;

                    // A model that is not a SysApiPropertyModel is skipped, so the list can end up
                    // shorter than the count.
                    if (model != null)
                    {
                        SetupModel(model);
                        _models.Add(model);
                    }
                }

                emptinessChanged = oldCount == 0;
            }
            return emptinessChanged;
        }

        protected override void Cleanup()
        {
            foreach (var model in _models)
                CleanupModel(model);
            // Every model still in the list, including the first, is unregistered before the list
            // is emptied and the bag handlers are removed.
            _models.Clear();

            _bag.PropertyChanged -= Bag_PropertyChangedOrAdded;
            _bag.PropertyAdded -= Bag_PropertyChangedOrAdded;
        }

        protected override void SetupModel(SimplePropertyModel model)
        {
            base.SetupModel(model);

            model.PropertyChanged += Model_PropertyChanged;
        }

        protected override void CleanupModel(SimplePropertyModel model)
        {
            base.CleanupModel(model);

            model.PropertyChanged -= Model_PropertyChanged;    
        }

        /// <summary>
        /// Returns the collection of property models, one for each index in the array.
        /// </summary>
        public ObservableCollection<SysApiPropertyModel> Models
        {
            get { return _models; }
        }

        /// <summary>
        /// Returns an enumerable of all applicable tags - used to alert containers of the valid tags they should register for
        /// </summary>
        public override IEnumerable<AttributeTag> ApplicableTags
        {
            get 
            {
                var ourTags = new[] { _countTag };
                // Only the first model's tags are reported, plus the count tag so that resize
                // notifications arrive.
                return _firstModel == null ? ourTags : _firstModel.ApplicableTags.Concat(ourTags);
            }
        }

        void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A child's presence or display change can alter both the array's IsPresent and its
            // HasContent, so both are raised.
            if (e.PropertyName == "IsPresent" || e.PropertyName == "ShouldDisplay")
            {
                OnPropertyChanged("IsPresent");
                OnHasContentChanged();
            }
        }

        /// <summary>
        /// Iterates through all the child models and determines if any are present.  Returns true with first
        /// isPresent found
        /// </summary>
        public bool IsPresent
        {
            get
            {
                foreach (var model in _models)
                    if (model.IsPresent)
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Determines whether the model should display or not.
        /// </summary>
        public bool ShouldDisplay
        {
            // Depends only on the definition, unlike HasContent, which needs at least one present
            // and displayed child.
            get { return PropertyDefinition.Visibility != PropertyVisibility.Hidden; }
        }

        /// <summary>
        /// True if we should bother creating containers for this model.
        /// </summary>
        public override bool HasContent
        {
            get
            {
                foreach (var model in _models)
                    if (model.IsPresent && model.ShouldDisplay)
                        return true;

                return false;
            }
        }

        /// <summary>
        /// Returns the table ID associated with the current property - to be used to locate the associated table in the tableview
        /// </summary>
        public string TableID { get { return _tableID; } }

        protected override void OnDoneLoadingDelayedProperties()
        {
            if (PropertyDefinition.Visibility == PropertyVisibility.AlwaysVisible)
            {
                var placeholder = PropertyDefinition.PlaceholderText ?? UixmlStringLibrary.PropertyUnknown;
                // Unlike the single-property case, the placeholder is replaced on every
                // single-value child, whatever it currently shows.
                foreach (var model in _models.OfType<SingleValuePropertyModel>())
                    model.PlaceHolderText = placeholder;
            }


            // Disable the PlaceHolderOverridesValue flag now that we've loaded all delayed properties.
            // For more on this flag, see the SetupModel function.
            foreach (var model in _models.OfType<ChoicePropertyModel>())
                model.PlaceHolderOverridesValue = false;
        }

        private int DetermineCount(PropertyBag bag, AttributeTag countTag)
        {
            // A missing count gives one row for always-visible properties, so a placeholder row
            // can show, and no rows otherwise.
            if (!bag.ContainsProperty(countTag))
                return PropertyDefinition.Visibility == PropertyVisibility.AlwaysVisible ? 1 : 0;

            // Only 32-bit integer counts are used; for example a U32 value of 4 yields four rows,
            // while any other type yields none.
            switch (bag[countTag].Type)
            {
                case PropertyType.U32:
                case PropertyType.I32:
                    return (int)bag[countTag];
                default:
                    return 0;
            }
        }
    }
}
