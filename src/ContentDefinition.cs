/*
 * Base for content elements that can be merged with an overriding definition and that expose an ID
 * with a prefix chosen by the subclass.
 */
using System;
using System.Linq;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    public abstract class ContentDefinition : DefinitionBase
    {
        /// <summary>
        /// Creates a merged content definition from the current definition overriden with the specified definition.
        /// </summary>
        /// <param name="other">The content definition to override with.</param>
        /// <param name="bag">The optional SysAPI property bag.</param>
        /// <returns>A new merged version of the content item.</returns>
        public abstract ContentDefinition CreateMerged(ContentDefinition other, PropertyBag bag);

        /// <summary>
        /// Gets the Prefixed ID of the element, or null.
        /// </summary>
        public string PrefixedID
        {
            get 
            {                
                // ID is never null, because DefinitionBase stores null as an empty string, so this
                // test covers both cases, and an element without an ID never calls
                // PrefixedIDOverride.
                if (String.IsNullOrEmpty(ID))
                {
                    return null;
                }

                return PrefixedIDOverride;
            }
        }

        /// <summary>
        /// Subclasses must implement their prefixed id.
        /// </summary>
        protected abstract string PrefixedIDOverride { get; }
    }
}
