/*
 * Describes a discrete range for a bitset attribute, given by SysAttr together with an Index. Like
 * the other range kinds, it always reports IsDiscrete as true and hands itself to
 * OnBitsetRangeInfoCase, so each consumer supplies its own handling for each range kind.
 */
using System;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Defines range info for a bitset SysAPI property.
    /// </summary>
    public class BitsetRangeInfo : RangeInfo
    {
        /// <summary>
        /// Returns true.
        /// </summary>
        public override bool IsDiscrete
        {
            get { return true; }
        }

        /// <summary>
        /// The SysAPI attribute used by this range.
        /// </summary>
        public AttributeTag SysAttr { get; set; }

        /// <summary>
        /// Index to be used with this range.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Visitor entry method.
        /// </summary>
        /// <typeparam name="RetType">The return type of the visit method.</typeparam>
        /// <param name="visitor">Visitor object.</param>
        /// <returns>Custom return value.</returns>
        public override RetType Visit<RetType>(RangeInfoVisitor<RetType> visitor)
        {
            return visitor.OnBitsetRangeInfoCase(this);
        }
    }
}
