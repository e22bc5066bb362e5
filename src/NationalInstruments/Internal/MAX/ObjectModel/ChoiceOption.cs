/*
 * One choice of a choice model or one entry of a value map: the value as text and the caption
 * shown for it.
 */
namespace NationalInstruments.Internal.MAX.ObjectModel
{
	/// <summary>
	/// A value and its caption.
	/// </summary>
	public class ChoiceOption
	{
		/// <summary>
		/// The value, as text.
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// The caption shown for the value.
		/// </summary>
		public string Caption { get; set; }
	}
}
