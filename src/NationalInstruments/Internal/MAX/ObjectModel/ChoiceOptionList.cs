/*
 * A list of choice options that can find the option for a raw value: each option's text is
 * converted to the type of the value and compared, so a map entry "2" matches a uint 2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace NationalInstruments.Internal.MAX.ObjectModel
{
	/// <summary>
	/// A list of choice options.
	/// </summary>
	public class ChoiceOptionList : List<ChoiceOption>
	{
		/// <summary>
		/// Finds the option whose value, converted to the type of <paramref name="value"/>, equals it.
		/// </summary>
		/// <param name="value">The value to look for.</param>
		/// <returns>The first matching option, or null.</returns>
		public ChoiceOption FindOptionForValue(object value)
		{
			if (value == null)
				return null;

			foreach (ChoiceOption option in this)
			{
				try
				{
					if (value.Equals(Convert.ChangeType(option.Value, value.GetType(), CultureInfo.InvariantCulture)))
						return option;
				}
				catch (FormatException)
				{
				}
				catch (InvalidCastException)
				{
				}
				catch (OverflowException)
				{
				}
			}

			return null;
		}
	}
}
