/*
 * Describes a discrete range backed by a list of bag attributes: SysAttr names the attribute used
 * and Count names the attribute that holds the item count. Visit passes the object to the
 * visitor's attribute-list case, so code that consumes ranges branches on the kind through the
 * visitor rather than by type checks.
 */
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Defines the range info for an attribute list.
    /// </summary>
    public class AttributeListRangeInfo : RangeInfo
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
        /// SysAPI attribute indicating the list item count.
        /// </summary>
        public AttributeTag Count { get; set; }

        /// <summary>
        /// Visitor entry method.
        /// </summary>
        /// <typeparam name="RetType">The return type of the visit method.</typeparam>
        /// <param name="visitor">Visitor object.</param>
        /// <returns>Custom return value.</returns>
        public override RetType Visit<RetType>(RangeInfoVisitor<RetType> visitor)
        {
            return visitor.OnAttributeListRangeInfoCase(this);
        }
    }
}
