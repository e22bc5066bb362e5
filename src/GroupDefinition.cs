using System.Collections.Generic;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Definition of a group, which is another type of content
    /// </summary>
    public class GroupDefinition : DefinitionBase
    {
        /// <summary>
        /// The caption for this group
        /// </summary>
        public string Caption { get; internal set; }
        
        /// <summary>
        /// The collection of content in this group (properties, messages, graphs, bit sets, ...)
        /// </summary>
        public List<ContentDefinition> Contents { get; internal set; }
        
        /// <summary>
        /// Collection of commands that are associated with this group
        /// </summary>
        public List<CommandDefinition> Commands { get; internal set; }
        
        /// <summary>
        /// Collection of messages that are associated with this group
        /// </summary>
        public List<MessageDefinition> Messages { get; internal set; }
    }
}
