using System.Collections.Generic;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Element denoting whether or not ANY of the Children are TRUE
    /// </summary>
    internal class OrElement : LogicElement
    {
        /// <summary>
        /// Child element collection
        /// </summary>
        public ICollection<LogicElement> Children { get; set; }
        
        /// <inheritdoc />
        public override bool EvaluateForProperty(PropertyBag bag, AttributeTag attrTag)
        {
            foreach (LogicElement child in Children)
            {
                if (child.EvaluateForProperty(bag, attrTag))
                {
                    return true;
                }
            }
            return Children.Count == 0;
        }
    }
}
