/*
 * Base class for property models that read a property bag: it holds the bag and supplies the
 * defaults the group manager relies on, a handler that ignores every notification and an empty
 * list of tags to register.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.MAX.ObjectModel
{
	abstract public class SysApiPropertyModel : SimplePropertyModel
	{
		private PropertyBag _bag;

		/// <summary>
		/// Default Constructor.
		/// </summary>
		/// <param name="bag">The bag for this model.</param>
		public SysApiPropertyModel(PropertyBag bag)
		{
			_bag = bag;
		}

		/// <summary>
		/// Handles the updating the model when a property change potentially affects the model.
		/// </summary>
		/// <param name="action">The action that was taken in the bag, add, remove, replace</param>
		/// <param name="tag">The tag that was modified.</param>
		virtual public void HandlePropertyChange(NotifyCollectionChangedAction action, AttributeTag tag)
		{
			// Do Nothing: Implemented by subclasses.
		}

		/// <summary>
		/// The bag for this model.
		/// </summary>
		public PropertyBag Bag
		{
			get
			{
				return _bag;
			}
		}

		/// <summary>
		/// The Tags that this model is dependent on to properly populate.
		/// </summary>
		virtual public IEnumerable<AttributeTag> ApplicableTags
		{
			get
			{
				// Returns a fresh empty array on every call, so by default
				// AddPropertiesToModel(model) registers nothing.
				return new AttributeTag[0];
			}
		}
	}
}
