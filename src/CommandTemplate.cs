using System;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Defines the contract for a partial command definition to be used in a 
    /// SharedCommands section.
    /// </summary>
    internal class CommandTemplate : IVersioned
    {
        /// <summary>
        /// The command unique identifier.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Command definition version, for compatibility purposes
        /// </summary>
        public CustomVersion Version { get; set; }

        /// <summary>
        /// The caption/text of the command.  Used by URL commmands.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Short description/information about the command.  Used for tooltip
        /// text when displaying in the property grid.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The action that the command performs.  This could be a call to a dll, executable
        /// or Abstraction Architecture.
        /// </summary>
        public CommandAction Action { get; set; }
    }
}
