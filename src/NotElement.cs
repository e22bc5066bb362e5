using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Element denoting whether or not the Child is FALSE
    /// </summary>
    internal class NotElement : LogicElement
    {
        /// <summary>
        /// Child element
        /// </summary>
        public LogicElement Child { get; set; }
        
        /// <inheritdoc />
        public override bool EvaluateForProperty(PropertyBag bag, AttributeTag attrTag)
        {
            return !Child.EvaluateForProperty(bag, attrTag);
        }
    }
}
