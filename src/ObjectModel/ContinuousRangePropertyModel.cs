/*
 * Presents a numeric property whose value must lie between a lower and an upper bound, each taken
 * either from a fixed number or from another attribute in the bag. NaN in MinValue or MaxValue
 * means there is no fixed bound, so Minimum and Maximum then read the bound tags and fall back to
 * NaN when that fails. Writes are clamped into the range before reaching the formatted base model.
 * The model counts as writable only when both bounds resolve to numbers. The bound tags are added
 * to ApplicableTags so their changes reach HandlePropertyChange and refresh the formatted bound
 * texts.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// View model for exposing a continuousrange prop to the UI.
    /// </summary>
    public class ContinuousRangePropertyModel : FormattedPropertyModel
    {
        /// <summary>
        /// Tag for the max attribute of the range.
        /// </summary>
        public AttributeTag MaxTag;

        /// <summary>
        /// Tag for the min attribute of the range.
        /// </summary>
        public AttributeTag MinTag;

        /// <summary>
        /// Hardcoded upper bound for a property model.
        /// </summary>
        public double MaxValue;

        /// <summary>
        /// Hardcoded lower bound of a property model.
        /// </summary>
        public double MinValue;

        /// <summary>
        /// Constructs a new continuous range property model.
        /// </summary>
        /// <param name="bag">Bag to watch for events on.</param>
        /// <param name="valueTag">Attribute to associate this model with.</param>
        /// <param name="formatInfo">Format info to use when formatting.</param>
        public ContinuousRangePropertyModel(PropertyBag bag, AttributeTag valueTag, FormatInfo formatInfo)
            : base(bag, valueTag, formatInfo)
        {
            // NaN marks the fixed bounds as unset. Object initialisers, as in CreateModel, may
            // replace them after construction; until then both bounds come from MinTag and MaxTag.
            MinValue = Double.NaN;
            MaxValue = Double.NaN;
        }

        /// <summary>
        /// Minimum - as double - of the property range
        /// </summary>
        public double Minimum
        {
            get
            {
                // A fixed bound wins over the tag; for example MinValue 0 returns 0 even if the
                // bag holds a different value under MinTag.
                if (!Double.IsNaN(MinValue))
                    return MinValue;
                else
                {
                    try
                    {
                        // Any exception from the bag lookup or the conversion to double is
                        // swallowed and reported as NaN, which in turn makes IsWritable false.
                        return (double)Bag[MinTag];
                    }
                    catch
                    {
                        return Double.NaN;
                    }
                }
            }
        }

        /// <summary>
        /// Maximum - as double - of the property range
        /// </summary>
        public double Maximum
        {
            get
            {
                if (!Double.IsNaN(MaxValue))
                    return MaxValue;
                else
                {
                    try
                    {
                        return (double)Bag[MaxTag];
                    }
                    catch
                    {
                        return Double.NaN;
                    }
                }
            }
        }

        /// <summary>
        /// Minimum - as formatted string - of the property range
        /// </summary>
        public string FormattedMinimum
        {
            get
            {
                // Without format info the bound is shown with double.ToString, so an unresolved
                // bound appears as the culture's NaN text.
                if (FormatInfo != null)
                    return FormatInfo.FormatValue(Minimum, isReadonly: true);
                else
                    return Minimum.ToString();
            }
        }

        /// <summary>
        /// Maximum - as formatted string - of the property range
        /// </summary>
        public string FormattedMaximum
        {
            get
            {
                if (FormatInfo != null)
                    return FormatInfo.FormatValue(Maximum, isReadonly: true);
                else
                    return Maximum.ToString();
            }
        }

        /// <summary>
        /// Returns whether or not the underlying value is writable or not
        /// </summary>
        public override bool IsWritable
        {
            get
            {
                // Read-only when either bound cannot be resolved. The formatted base drops writes
                // while this is false, so clamping never reaches the bag with a NaN limit.
                return base.IsWritable &&
                    !Double.IsNaN(Minimum) &&
                    !Double.IsNaN(Maximum);
            }
            set
            {
                base.IsWritable = value;
            }
        }

        /// <summary>
        /// Value of the view model - returns the formatted value with respect to the range
        /// </summary>
        public override object Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                if (value == null)
                    throw new ArgumentException("The value cannot be empty.");
                var range = Convert.ToDouble(value);
                // constrain value to min/max
                range = Math.Max(range, Minimum);
                range = Math.Min(range, Maximum);
                // Writing only when the clamped number differs from the current value avoids a
                // redundant write and its change notification.
                if (range != Convert.ToDouble(base.Value))
                    base.Value = range;
            }
        }

        /// <summary>
        /// Returns the template, NumericRangeRow, that the range will use.
        /// </summary>
        public override TemplateType Template { get { return TemplateType.NumericRangeRow; } }

        /// <summary>
        /// Returns the text validation type based on whether or not the model represents an integer or double property type.
        /// </summary>
        public TextValidationType NumericType
        {
            get
            {
                // Uses the inherited template, because this class always reports NumericRangeRow.
                // Any template other than the integer or double row maps to UnsignedInteger.
                switch (base.Template)
                {
                    case TemplateType.DefaultIntegerRow:
                        return TextValidationType.Integer;
                    case TemplateType.DefaultDoubleRow:
                        return TextValidationType.Double;
                    default:
                        return TextValidationType.UnsignedInteger;
                }
            }
        }

        /// <summary>
        /// Returns an enumerable of all applicable tags - used to alert containers of the valid tags they should register for
        /// </summary>
        public override IEnumerable<AttributeTag> ApplicableTags
        {
            get
            {
                foreach (var attributeTag in base.ApplicableTags)
                    yield return attributeTag;

                // Unset tags are skipped, so containers register only bound attributes that
                // actually exist.
                if (MinTag != AttributeTag.None)
                    yield return MinTag;

                if (MaxTag != AttributeTag.None)
                    yield return MaxTag;
            }
        }

        /// <summary>
        /// Handles the property change event for the min and max values of the range.
        /// </summary>
        /// <param name="action">Action of the notification - i.e. Add, Remove, Reset, Replace, Move</param>
        /// <param name="tag">Tag whose value changed</param>
        public override void HandlePropertyChange(System.Collections.Specialized.NotifyCollectionChangedAction action, AttributeTag tag)
        {
            base.HandlePropertyChange(action, tag);

            // Only the formatted texts are announced here; a bound change does not re-clamp the
            // current value.
            if (tag == MinTag)
                OnPropertyChanged("FormattedMinimum");
            else if (tag == MaxTag)
                OnPropertyChanged("FormattedMaximum");
        }
    }
}
