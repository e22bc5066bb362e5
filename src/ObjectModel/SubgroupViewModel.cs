/*
 * Holds the property view models of one subgroup and summarizes them for binding. Models are added
 * only through AddPropertyViewModel, which subscribes to each one's HasContentChanged. Any such
 * change is re-raised as this subgroup's own HasContentChanged, followed by a PropertyChanged for
 * HasContent. HasContent and IsArrayTable are recomputed by scanning the list on every read, and
 * Dispose undoes the subscriptions.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    public class SubgroupViewModel : INotifyPropertyChanged, IDisposable
    {
        internal SubgroupViewModel()
        {
            this._propertyModels = new List<PropertyViewModelBase>();
        }

        /// <summary>
        /// The subgroup owns its models. It unsubscribes and disposes each one, then empties the
        /// list, so a second call finds nothing to do.
        /// </summary>
        public void Dispose()
        {
            foreach (PropertyViewModelBase model in _propertyModels)
            {
                model.HasContentChanged -= PropertyViewModel_HasContentChanged;
                model.Dispose();
            }

            _propertyModels.Clear();
        }

        public IEnumerable<PropertyViewModelBase> Properties
        {
            get
            {
                return _propertyModels;
            }
        }
        /// <summary>
        /// True if any model has content; an empty subgroup gives false.
        /// </summary>
        public bool HasContent
        {
            get
            {
                foreach (PropertyViewModelBase model in _propertyModels)
                {
                    if (model.HasContent)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// A single array view model among plain ones is enough to make this true.
        /// </summary>
        public bool IsArrayTable
        {
            get
            {
                foreach (PropertyViewModelBase model in _propertyModels)
                {
                    if (model is PropertyArrayViewModel)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal void AddPropertyViewModel(PropertyViewModelBase model)
        {
            _propertyModels.Add(model);
            // This subscription is removed again in Dispose.
            model.HasContentChanged += PropertyViewModel_HasContentChanged;
        }

        /// <summary>
        /// Hook up visibility events in PropertyModels
        /// </summary>
        private void PropertyViewModel_HasContentChanged(object sender, EventArgs e)
        {
            OnHasContentChanged();
        }

        public event EventHandler HasContentChanged;
        /// <summary>
        /// Raises HasContentChanged first, then PropertyChanged("HasContent") so bindings re-run
        /// the scan.
        /// </summary>
        protected virtual void OnHasContentChanged()
        {
            if (HasContentChanged != null)
            {
                HasContentChanged(this, new EventArgs());
            }
            OnPropertyChanged("HasContent");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private List<PropertyViewModelBase> _propertyModels;
    }
}
