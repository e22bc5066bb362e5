/*
 * A model for one attribute of the bag. Its value is read from the bag, null when the bag lacks it
 * or holds a value that the undefined predicate rejects, and a written value goes back into the
 * bag converted to the attribute's type. The model is present when it has a value or shows a
 * placeholder, and the template follows the attribute's type.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.MAX.ObjectModel
{
	/// <summary>
	/// A property model bound to a single attribute.
	/// </summary>
	public class SingleValuePropertyModel : SysApiPropertyModel
	{
		private AttributeTag _tag;
		private string _placeHolderText;

		/// <summary>
		/// Constructs a model for the given attribute.
		/// </summary>
		/// <param name="bag">The bag holding the attribute.</param>
		/// <param name="tag">The attribute shown by this model.</param>
		public SingleValuePropertyModel(PropertyBag bag, AttributeTag tag)
			: base(bag)
		{
			_tag = tag;
		}

		/// <summary>
		/// The attribute shown by this model.
		/// </summary>
		public AttributeTag Tag
		{
			get
			{
				return _tag;
			}
		}

		/// <summary>
		/// Decides whether a value of the bag counts as undefined.
		/// </summary>
		public Predicate<object> UndefinedValuePredicate { get; set; }

		/// <summary>
		/// Text shown in place of a missing value; setting it makes the model present.
		/// </summary>
		public string PlaceHolderText
		{
			get
			{
				return _placeHolderText;
			}
			set
			{
				if (value != _placeHolderText)
				{
					_placeHolderText = value;
					OnPropertyChanged("PlaceHolderText");
					OnPropertyChanged("IsPresent");
				}
			}
		}

		/// <summary>
		/// The value of the attribute, or null when it is missing or undefined. A written value is
		/// stored into the bag, converted to the attribute's type.
		/// </summary>
		virtual public object Value
		{
			get
			{
				return DefinedValue;
			}
			set
			{
				if (Bag.ContainsProperty(Tag))
					value = ConvertToType(value, Bag[Tag].Type);

				Bag.SetProperty(Tag, value);
			}
		}

		/// <summary>
		/// True when the attribute has a defined value or a placeholder is shown.
		/// </summary>
		public override bool IsPresent
		{
			get
			{
				return !string.IsNullOrEmpty(PlaceHolderText) || DefinedValue != null;
			}
		}

		/// <summary>
		/// The row template for the attribute's type.
		/// </summary>
		virtual public TemplateType Template
		{
			get
			{
				if (!Bag.ContainsProperty(Tag))
					return TemplateType.DefaultRow;

				switch (Bag[Tag].Type)
				{
					case PropertyType.Bool:
						return TemplateType.BoolRow;
					case PropertyType.Int32:
						return TemplateType.DefaultIntegerRow;
					case PropertyType.UInt32:
						return TemplateType.DefaultUnsignedIntegerRow;
					case PropertyType.Double:
						return TemplateType.DefaultDoubleRow;
					case PropertyType.Timestamp:
						return TemplateType.DateTimeRow;
					default:
						return TemplateType.DefaultRow;
				}
			}
		}

		/// <summary>
		/// The attribute of this model.
		/// </summary>
		public override IEnumerable<AttributeTag> ApplicableTags
		{
			get
			{
				yield return Tag;
			}
		}

		/// <summary>
		/// Announces a new value when the bag changes the attribute.
		/// </summary>
		/// <param name="action">The action that was taken in the bag.</param>
		/// <param name="tag">The tag that was modified.</param>
		public override void HandlePropertyChange(NotifyCollectionChangedAction action, AttributeTag tag)
		{
			if (tag.BaseTag == Tag.BaseTag)
			{
				OnPropertyChanged("Value");
				OnPropertyChanged("IsPresent");
			}
		}

		/// <summary>
		/// Converts a value, such as the text a screen hands over, to the given attribute type.
		/// </summary>
		/// <param name="value">The value to convert.</param>
		/// <param name="type">The attribute type.</param>
		/// <param name="provider">The culture text is read in; null for the current one.</param>
		/// <returns>The converted value.</returns>
		protected static object ConvertToType(object value, PropertyType type, IFormatProvider provider = null)
		{
			switch (type)
			{
				case PropertyType.Bool:
					return Convert.ToBoolean(value, provider);
				case PropertyType.Int32:
					return Convert.ToInt32(value, provider);
				case PropertyType.UInt32:
					return Convert.ToUInt32(value, provider);
				case PropertyType.Double:
					return Convert.ToDouble(value, provider);
				case PropertyType.Guid:
					return value is Guid ? value : new Guid(Convert.ToString(value));
				case PropertyType.Timestamp:
					return Convert.ToDateTime(value, provider);
				default:
					return Convert.ToString(value);
			}
		}

		// The bag's value unless it is missing or undefined; unlike Value, subclasses don't format it.
		private object DefinedValue
		{
			get
			{
				if (!Bag.ContainsProperty(Tag))
					return null;

				object value = Bag[Tag].Value;
				if (UndefinedValuePredicate != null && UndefinedValuePredicate(value))
					return null;

				return value;
			}
		}
	}
}
