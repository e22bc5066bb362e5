using System.Collections.Generic;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Defines the action to be taken when the user clicks the command element in the UI.  The
    /// parent command element must specify a caption.
    /// </summary>
    public abstract class CommandAction
    {
        /// <summary>
        /// The list of url command components.  Url commands are basic string concatonations
        /// like this: http://{port/b/0/scs_url}/index.html#tab=configuration
        /// </summary>
        public List<ArgSegmentDefinition> ArgumentSegments { get; protected set; }

        /// <summary>
        /// Validates the definition.
        /// </summary>
        public abstract bool IsValid { get; }
    }
}
