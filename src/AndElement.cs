/*
 * Combines child conditions with logical AND and stops at the first false child; an empty Children
 * collection yields true and a null one throws.
 */
using System.Collections.Generic;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    internal class AndElement : LogicElement
    {
        public ICollection<LogicElement> Children { get; set; }

        public override bool EvaluateForProperty(PropertyBag bag, AttributeTag attrTag)
        {
            foreach (LogicElement child in Children)
            {
                if (!child.EvaluateForProperty(bag, attrTag))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
