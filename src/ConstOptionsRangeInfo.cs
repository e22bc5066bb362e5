/*
 * Describes a discrete range whose valid values are a fixed list of strings held in Options, with
 * no bag attribute involved. Visit dispatches to the visitor's constant-options case, the same way
 * the other range kinds are handled.
 */
using System.Collections.Generic;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Defines a fixed list of options that are valid.
    /// </summary>
    public class ConstOptionsRangeInfo : RangeInfo
    {
        /// <summary>
        /// Returns true.
        /// </summary>
        public override bool IsDiscrete
        {
            get { return true; }
        }

        /// <summary>
        /// The list of options.
        /// </summary>
        public List<string> Options { get; internal set; }

        /// <summary>
        /// Visitor entry method.
        /// </summary>
        /// <typeparam name="RetType">The return type of the visit method.</typeparam>
        /// <param name="visitor">Visitor object.</param>
        /// <returns>Custom return value.</returns>
        public override RetType Visit<RetType>(RangeInfoVisitor<RetType> visitor)
        {
            return visitor.OnConstOptionsRangeInfoCase(this);
        }
    }
}
