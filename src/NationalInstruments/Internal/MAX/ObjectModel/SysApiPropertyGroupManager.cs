/*
 * Routes property-bag notifications to the property models that depend on them, and applies
 * display and write settings to named groups of models. Models are indexed twice. The first index
 * is by base attribute tag: AddPropertiesToModel fills it and RemovePropertiesFromModel drains it.
 * The second is by group name, filled by AddModelsToGroup. The bag's add, change and remove events
 * all go to one dispatcher, which looks up the base tag and calls HandlePropertyChange on each
 * registered model. The constructor subscribes to the bag and Dispose unsubscribes; until Dispose
 * runs, the bag's events keep this manager, and every model it holds, reachable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.Specialized;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.MAX.ObjectModel
{
	/// <summary>
	/// Manages a collection of Property Models, allows Models to be grouped and keeps track of
	/// model attribute dependencies using a SysAPI PropertyBag.
	/// </summary>
	public class SysApiPropertyGroupManager : IDisposable
	{
		/// <summary>
		/// Used only so Dispose can detach the handlers; it is set to null afterwards, which makes
		/// any later Dispose call do nothing.
		/// </summary>
		private PropertyBag _bag;

		// Property Models are stored in two ways, by tags, for notification of property bag changes, and by
		//  group id, for grouped operations.
		private Dictionary<AttributeTag, HashSet<SysApiPropertyModel>> _modelsByTag =
			new Dictionary<AttributeTag, HashSet<SysApiPropertyModel>>();

		/// <summary>
		/// Group membership is separate from tag registration and can hold any IPropertyModel, so a
		/// model can be grouped without being notified, or the reverse; nothing ever removes a
		/// model from a group.
		/// </summary>
		private Dictionary<string, HashSet<IPropertyModel>> _modelsByGroup =
			new Dictionary<string, HashSet<IPropertyModel>>();

		/// <summary>
		/// Default Constructor.
		/// </summary>
		/// <param name="bag">The Bag that stores Models & containst atributes that can be notified on.</param>
		public SysApiPropertyGroupManager(PropertyBag bag)
		{
			_bag = bag;
			// A null bag fails here with NullReferenceException, so the manager always starts with
			// live subscriptions.
			_bag.PropertyAdded += Bag_PropertyAdded;
			_bag.PropertyChanged += Bag_PropertyChanged;
			_bag.PropertyRemoved += Bag_PropertyDeleted;
		}

		/// <summary>
		/// Cleans up by removing the Bag's event subscriptions.
		/// </summary>
		public void Dispose()
		{
			if (_bag != null)
			{
				_bag.PropertyAdded -= Bag_PropertyAdded;
				_bag.PropertyChanged -= Bag_PropertyChanged;
				_bag.PropertyRemoved -= Bag_PropertyDeleted;
				_bag = null;
			}
		}

		/// <summary>
		/// Adds a Model to a list of attributes that it needs to be notified on if the value of
		/// those properties changes.
		/// </summary>
		/// <param name="model">The property model to be added.</param>
		/// <param name="tags">The Tags that the property model should be notified on.</param>
		public void AddPropertiesToModel(SysApiPropertyModel model, params AttributeTag[] tags)
		{
			// Each tag is indexed by its BaseTag, so tags that share a base share one set;
			// registering the same model twice is absorbed by the HashSet.
			foreach (AttributeTag tag in tags)
			{
				AddPropertyToModel(model, tag);
			}
		}

		/// <summary>
		/// Adds a Model to a list of attributes that it needs to be notified on if the value of
		/// those properties changes.
		/// </summary>
		/// <param name="model">The property model to be added.</param>
		public void AddPropertiesToModel(SysApiPropertyModel model)
		{
			// Registers exactly what the model reports in ApplicableTags; the base model reports
			// none, so a subclass that does not override it is never notified.
			foreach (AttributeTag tag in model.ApplicableTags)
			{
				AddPropertyToModel(model, tag);
			}
		}

		/// <summary>
		/// Removes a Model to a list of attributes that it no longer needs to be notified on if the value of
		/// those properties changes.
		/// </summary>
		/// <param name="model">The property model to be removed.</param>
		public void RemovePropertiesFromModel(SysApiPropertyModel model)
		{
			// Only ApplicableTags are removed, so tags registered through the params overload that
			// are not in that list stay registered.
			foreach (AttributeTag tag in model.ApplicableTags)
			{
				RemovePropertyFromModel(model, tag);
			}
		}

		// Adds a property to the models that are notified on changes.
		private void AddPropertyToModel(SysApiPropertyModel model, AttributeTag tag)
		{
			HashSet<SysApiPropertyModel> models;
			// The set is created on first use of a base tag; later tags with the same base reuse
			// it.
			if (!_modelsByTag.TryGetValue(tag.BaseTag, out models))
			{
				models = new HashSet<SysApiPropertyModel>();
				_modelsByTag[tag.BaseTag] = models;
			}

			models.Add(model);
		}

		// Removes a property to the models that are notified on changes.
		private void RemovePropertyFromModel(SysApiPropertyModel model, AttributeTag tag)
		{
			HashSet<SysApiPropertyModel> models;
			// Unknown tags are ignored, and a set left empty stays in the dictionary; dispatch
			// then just finds no models in it.
			if (_modelsByTag.TryGetValue(tag.BaseTag, out models))
			{
				models.Remove(model);
			}
		}

		/// <summary>
		/// Adds Property Models to a group.
		/// </summary>
		/// <param name="group">The group id as a string.</param>
		/// <param name="models">The models to be added to the group.</param>
		public void AddModelsToGroup(string group, params IPropertyModel[] models)
		{
			HashSet<IPropertyModel> groupModels;
			// A group is created on first mention, even when no models are passed.
			if (!_modelsByGroup.TryGetValue(group, out groupModels))
			{
				groupModels = new HashSet<IPropertyModel>();
				_modelsByGroup[group] = groupModels;
			}

			foreach(IPropertyModel model in models)
			{
				groupModels.Add(model);
			}
		}

		/// <summary>
		/// Sets the if any number of groups should display.
		/// </summary>
		/// <param name="shouldDisplay">The Display setting.</param>
		/// <param name="groups">The groups</param>
		public void SetShouldDisplay(bool shouldDisplay, params string[] groups)
		{
			foreach (string group in groups)
			{
				HashSet<IPropertyModel> models;
				// Groups that were never created are skipped without error.
				if (_modelsByGroup.TryGetValue(group, out models))
				{
					foreach (IPropertyModel model in models)
					{
						model.ShouldDisplay = shouldDisplay;
					}
				}
			}
		}

		/// <summary>
		/// Determines if any groups of models are currently displayed & present.
		/// </summary>
		/// <param name="groups">THe groups to check as an array of strings.</param>
		/// <returns>If any groups are present and displayed.</returns>
		public bool AreAnyVisible(params string[] groups)
		{
			foreach (string group in groups)
			{
				HashSet<IPropertyModel> models;
				if (_modelsByGroup.TryGetValue(group, out models))
				{
					foreach (IPropertyModel model in models)
					{
						// A model counts only if it is both present and meant to be shown; no
						// groups, unknown groups or empty groups all give false.
						if (model.IsPresent && model.ShouldDisplay)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Sets the if any number of groups should be writable.
		/// </summary>
		/// <param name="isWritable">The Write setting.</param>
		/// <param name="groups">The groups</param>
		public void SetIsWritable(bool isWritable, params string[] groups)
		{
			foreach (string group in groups)
			{
				HashSet<IPropertyModel> models;
				if (_modelsByGroup.TryGetValue(group, out models))
				{
					foreach (IPropertyModel model in models)
					{
						model.IsWritable = isWritable;
					}
				}
			}
		}

		/// <summary>
		/// Determines if any groups of models are writable.
		/// </summary>
		/// <param name="groups">THe groups to check as an array of strings.</param>
		/// <returns>If any groups are writable</returns>
		public bool AreAnyWritable(params string[] groups)
		{
			foreach (string group in groups)
			{
				HashSet<IPropertyModel> models;
				if (_modelsByGroup.TryGetValue(group, out models))
				{
					foreach (IPropertyModel model in models)
					{
						// Unlike AreAnyVisible, presence is not checked here, so a writable model
						// counts even when IsPresent is false.
						if (model.IsWritable)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		// When a property has been Addded to the bag.
		private void Bag_PropertyAdded(object sender, PropertyEventArgs e)
		{
			HandlePropertyChange(e.TagID, NotifyCollectionChangedAction.Add);
		}

		// The property in the bag changes.
		private void Bag_PropertyChanged(object sender, PropertyEventArgs e)
		{
			HandlePropertyChange(e.TagID, NotifyCollectionChangedAction.Replace);
		}

		// The property in the bag is removed.
		private void Bag_PropertyDeleted(object sender, PropertyEventArgs e)
		{
			HandlePropertyChange(e.TagID, NotifyCollectionChangedAction.Remove);
		}

		// Handles when a property gets added, removed or changed in the property bag.  Notifies
		// all interested parties.
		private void HandlePropertyChange(AttributeTag tag, NotifyCollectionChangedAction action)
		{
			HashSet<SysApiPropertyModel> models;
			// Both the lookup and the tag passed to models use BaseTag, so a model gets the same
			// call whichever tag with that base fired. A model that registers or unregisters for
			// this base tag inside its handler changes the set being enumerated, and HashSet
			// rejects that with InvalidOperationException.
			if (_modelsByTag.TryGetValue(tag.BaseTag, out models))
			{
				foreach(SysApiPropertyModel model in models)
				{
					model.HandlePropertyChange(action, tag.BaseTag);
				}
			}
		}
	}
}
