using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Element denoting whether or not the bag has an attribute.
    /// </summary>
    internal class HasElement : PropertyLogicElement
    {
        /// <inheritdoc />
        public override bool EvaluateForProperty(PropertyBag bag, AttributeTag altTag)
        {
            AttributeTag attrTag;
            return HasProperty(bag, altTag, out attrTag);
        }
    }
}
