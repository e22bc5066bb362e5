/*
 * Describes a command element (its caption, description, action and flags) and answers two
 * questions about it: whether its ID equals a given command ID, and whether running it requires
 * the property bag to be saved first.
 */
using System;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Defines a command.  This is a definition, it doesn't define where it is or how
    /// it should be styled.
    /// </summary>
    public class CommandDefinition : DefinitionBase
    {
        /// <summary>
        /// The caption/text of the command.  Used by URL commmands.
        /// </summary>
        public string Caption { get; internal set; }

        /// <summary>
        /// Short description/information about the command.  Used for tooltip
        /// text when displaying in the property grid.
        /// </summary>
        public string Description { get; internal set; }

        /// <summary>
        /// The action that the command performs.  This could be a call to a dll, executable
        /// or Abstraction Architecture.
        /// </summary>
        public CommandAction Action { get; internal set; }

        /// <summary>
        /// Determines whether this command is the default command.
        /// </summary>
        public Boolean RunAsDefault { get; internal set; }

        /// <summary>
        /// Whether the command is visible.
        /// </summary>
        public Boolean IsVisible { get; internal set; }

        /// <summary>
        /// Whether the command is enabled.
        /// </summary>
        public Boolean IsEnabled { get; internal set; }

        /// <summary>
        /// Determines whether the command is the specified command id (i.e. Selftest command)
        /// </summary>
        /// <param name="id">Command ID.</param>
        /// <returns>True if the ids match.</returns>
        public bool CommandIDMatches(string id)
        {
            // The comparison is ordinal and ignores case, so "SelfTest" matches "selftest". ID is
            // never null because DefinitionBase stores null as an empty string, and an empty ID
            // matches only an empty string.
            return String.Equals(this.ID, id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns if the command requires a property bag save before being performed.
        /// </summary>
        /// <returns>A requires save boolean.</returns>
        public bool RequiresSave()
        {
            // True for the update-firmware, erase-firmware, self-calibration, self-test and reset
            // commands; every other ID, including the change-password command, gives false. The
            // checks short-circuit at the first match.
            return
                CommandIDMatches(ItemXmlConstants.UpdateFirmwareCommandID) ||
                CommandIDMatches(ItemXmlConstants.EraseFirmwareCommandID) ||
                CommandIDMatches(ItemXmlConstants.DiagnosticSelfCalCommandID) ||
                CommandIDMatches(ItemXmlConstants.DiagnosticSelfTestCommandID) ||
                CommandIDMatches(ItemXmlConstants.DiagnosticResetCommandID); 
        }
    }
}
