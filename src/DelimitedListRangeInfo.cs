/*
 * Describes a discrete range drawn from a bag attribute whose value is a delimited list: SysAttr
 * names the attribute, Index goes with it, and Separators holds the delimiter characters. This
 * class only carries the data and splits nothing itself; the handler for
 * OnDelimitedListRangeInfoCase receives it through the visitor.
 */
using System;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Defines the Range info for a delimited list sysapi attribute.
    /// </summary>
    public class DelimitedListRangeInfo : RangeInfo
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
        /// The delimiters between each item in the list. (i.e. - ";" or "-" or "/")
        /// </summary>
        public string Separators { get; set; }

        /// <summary>
        /// Visitor entry method.
        /// </summary>
        /// <typeparam name="RetType">The return type of the visit method.</typeparam>
        /// <param name="visitor">Visitor object.</param>
        /// <returns>Custom return value.</returns>
        public override RetType Visit<RetType>(RangeInfoVisitor<RetType> visitor)
        {
            return visitor.OnDelimitedListRangeInfoCase(this);
        }
    }
}
