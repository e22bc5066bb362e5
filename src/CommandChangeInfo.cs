/*
 * Tracks a command's visibility and enabled state under rule overrides, falling back to the
 * command's own values as captured by SaveDefaultsIfNeeded.
 */
namespace NationalInstruments.Internal.Uixml
{
    internal class CommandChangeInfo : ChangeInfo
    {
        /// <summary>
        /// Whether the command is visible by default.
        /// </summary>
        public bool DefaultIsVisible { get; set; }

        /// <summary>
        /// Whether the command is enabled by default.
        /// </summary>
        public bool DefaultIsEnabled { get; set; }

        /// <summary>
        /// If the command should be visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // Until defaults are saved, DefaultIsVisible is false, so a command with no
                // Visible override reads as hidden.
                return GetValue(ChangeType.Visible, DefaultIsVisible);
            }
        }

        /// <summary>
        /// If teh command should be enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return GetValue(ChangeType.IsEnabled, DefaultIsEnabled);
            }
        }

        /// <summary>
        /// Saves the default values for this command if they haven't been saved already.
        /// </summary>
        /// <param name="command">The command whos defaults should be saved.</param>
        public void SaveDefaultsIfNeeded(CommandDefinition command)
        {
            // Only the first call captures values; later calls keep the original defaults even if
            // the command has changed since.
            if (!DefaultValuesSet)
            {
                DefaultIsVisible = command.IsVisible;
                DefaultIsEnabled = command.IsEnabled;
                DefaultValuesSet = true;
            }
        } 
    }
}
