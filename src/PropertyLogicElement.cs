using System;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Base class for property logic elements (single or multiple properties with or without custom functions)
    /// </summary>
    internal abstract class PropertyLogicElement : LogicElement
    {
        /// <summary>
        /// Attribute in question
        /// </summary>
        public AttributeTag SysAttr { get; set; }
        
        /// <summary>
        /// Native index - 0 for prop[0]
        /// </summary>
        public int Index { get; set; }
        
        /// <summary>
        /// Tells you whether this property is there based on the bag, but more importantly returns the result of
        /// SysAttr + Index so you don't have to repeat the logic.
        /// </summary>
        /// <param name="bag">Bag to check for the attribute</param>
        /// <param name="altTag">Optional properties only. The result of calling GetVirtualAttribute 
        /// on bag.</param>
        /// <param name="tagToUse">The tag used when looking up the attribute in the bag.</param>
        /// <returns>True if the bag has the attribute (SysAttr + Index), otherwise false.</returns>
        public bool HasProperty(PropertyBag bag, AttributeTag altTag, out AttributeTag tagToUse  )
        {
            tagToUse = altTag == AttributeTag.None ? SysAttr + Index : altTag;
            return bag.ContainsProperty(tagToUse);
        }
    }
}
