/*
 * A single-value model whose value is picked from a list of choices. Each constructor names where
 * the choices come from: a counted list of attributes, the set bits of a bitset attribute, a fixed
 * list, or an attribute's text split on separators. Captions come from the list last set through
 * ChoiceOptions, else the value itself is shown. SelectedOption is the choice matching the value,
 * an invalid-selection option when none matches, and none at all while a placeholder overrides
 * the value.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.MAX.ObjectModel
{
	/// <summary>
	/// A property model with a discrete set of choices.
	/// </summary>
	public class ChoicePropertyModel : SingleValuePropertyModel, IHaveChoiceOptions
	{
		private Func<IEnumerable<string>> _choiceValues;
		private AttributeTag[] _sourceTags;
		private ChoiceOptionList _captions = new ChoiceOptionList();
		private bool _placeHolderOverridesValue;

		/// <summary>
		/// Choices are the values of <paramref name="listTag"/> + 0 up to the count held in <paramref name="countTag"/>.
		/// </summary>
		public ChoicePropertyModel(PropertyBag bag, AttributeTag tag, AttributeTag listTag, AttributeTag countTag)
			: base(bag, tag)
		{
			_sourceTags = new AttributeTag[] { listTag, countTag };
			_choiceValues = () => ListValues(listTag, countTag);
		}

		/// <summary>
		/// Choices are the bits set in the attribute <paramref name="bitsetTag"/>.
		/// </summary>
		public ChoicePropertyModel(PropertyBag bag, AttributeTag tag, AttributeTag bitsetTag)
			: base(bag, tag)
		{
			_sourceTags = new AttributeTag[] { bitsetTag };
			_choiceValues = () => BitValues(bitsetTag);
		}

		/// <summary>
		/// Choices are the given options.
		/// </summary>
		public ChoicePropertyModel(PropertyBag bag, AttributeTag tag, List<string> options)
			: base(bag, tag)
		{
			_sourceTags = new AttributeTag[0];
			_choiceValues = () => options;
		}

		/// <summary>
		/// Choices are the text of <paramref name="listTag"/> split on <paramref name="separators"/>;
		/// an empty array splits on white space.
		/// </summary>
		public ChoicePropertyModel(PropertyBag bag, AttributeTag tag, AttributeTag listTag, char[] separators)
			: base(bag, tag)
		{
			_sourceTags = new AttributeTag[] { listTag };
			_choiceValues = () => Bag.ContainsProperty(listTag) ?
				((string)Bag[listTag]).Split(separators, StringSplitOptions.RemoveEmptyEntries) :
				new string[0];
		}

		/// <summary>
		/// The type a string choice is converted to when it is written.
		/// </summary>
		public PropertyType ExpectedChoiceType { get; set; }

		/// <summary>
		/// The caption shown for a value that is not among the choices.
		/// </summary>
		public string InvalidOptionString { get; set; }

		/// <summary>
		/// While true, no choice is selected, whatever the value.
		/// </summary>
		public bool PlaceHolderOverridesValue
		{
			get
			{
				return _placeHolderOverridesValue;
			}
			set
			{
				if (value != _placeHolderOverridesValue)
				{
					_placeHolderOverridesValue = value;
					OnPropertyChanged("PlaceHolderOverridesValue");
					OnPropertyChanged("SelectedOption");
				}
			}
		}

		/// <summary>
		/// Gets the current choices with their captions; setting gives the captions for the values.
		/// </summary>
		public ChoiceOptionList ChoiceOptions
		{
			get
			{
				ChoiceOptionList options = new ChoiceOptionList();
				foreach (string value in _choiceValues())
				{
					ChoiceOption mapped = _captions.FindOptionForValue(value);
					options.Add(new ChoiceOption { Value = value, Caption = mapped != null ? mapped.Caption : value });
				}

				return options;
			}
			set
			{
				_captions = value ?? new ChoiceOptionList();
				OnPropertyChanged("ChoiceOptions");
				OnPropertyChanged("SelectedOption");
			}
		}

		/// <summary>
		/// The choice matching the value; writing one stores its value.
		/// </summary>
		public ChoiceOption SelectedOption
		{
			get
			{
				object value = Value;
				if (PlaceHolderOverridesValue || value == null)
					return null;

				return ChoiceOptions.FindOptionForValue(value) ??
					new ChoiceOption { Value = Convert.ToString(value), Caption = InvalidOptionString };
			}
			set
			{
				Value = ConvertToType(value.Value, ExpectedChoiceType, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Choices use the choice row.
		/// </summary>
		public override TemplateType Template
		{
			get
			{
				return TemplateType.ChoiceRow;
			}
		}

		/// <summary>
		/// The value's attribute and the attributes the choices come from.
		/// </summary>
		public override IEnumerable<AttributeTag> ApplicableTags
		{
			get
			{
				foreach (AttributeTag tag in base.ApplicableTags)
					yield return tag;

				foreach (AttributeTag tag in _sourceTags)
					if (tag != AttributeTag.None)
						yield return tag;
			}
		}

		/// <summary>
		/// Announces new choices when an attribute they come from changes.
		/// </summary>
		/// <param name="action">The action that was taken in the bag.</param>
		/// <param name="tag">The tag that was modified.</param>
		public override void HandlePropertyChange(NotifyCollectionChangedAction action, AttributeTag tag)
		{
			base.HandlePropertyChange(action, tag);

			foreach (AttributeTag sourceTag in _sourceTags)
			{
				if (tag.BaseTag == sourceTag.BaseTag)
				{
					OnPropertyChanged("ChoiceOptions");
					break;
				}
			}

			OnPropertyChanged("SelectedOption");
		}

		private IEnumerable<string> ListValues(AttributeTag listTag, AttributeTag countTag)
		{
			int count = Bag.ContainsProperty(countTag) ? (int)Bag[countTag] : 0;
			for (int i = 0; i < count; i++)
			{
				if (Bag.ContainsProperty(listTag + i))
					yield return (string)Bag[listTag + i];
			}
		}

		private IEnumerable<string> BitValues(AttributeTag bitsetTag)
		{
			if (!Bag.ContainsProperty(bitsetTag))
				yield break;

			uint bits = (uint)Bag[bitsetTag];
			for (int bit = 0; bit < 32; bit++)
			{
				uint mask = 1u << bit;
				if ((bits & mask) != 0)
					yield return mask.ToString();
			}
		}
	}
}
