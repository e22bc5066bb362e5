using System.Collections.Generic;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// An action that launches an experts, using it's path plus arguments
    /// </summary>
    public class LaunchAction : CommandAction
    {
        private ILaunchStrategy _launchStrategy;
        
        internal LaunchAction(string appID, List<ArgSegmentDefinition> argumentSegments, ILaunchStrategy strategy)
        {
            AppID = appID;
            ArgumentSegments = argumentSegments;
            _launchStrategy = strategy;
            if (_launchStrategy != null)
            {
                Path = _launchStrategy.LookupAppParameter(appID, "Path");
            }
        }

        /// <summary>
        /// The app id from the uixml/app root, never null or empty
        /// </summary>
        public string AppID { get; private set; }
        
        /// <summary>
        /// The Path parameter from the UIXML/App/ ID , guaranteed never null if defined in uixml
        /// </summary>
        public string Path { get; private set; }
        
        /// <inheritdoc />
        public override bool IsValid
        {
            get { return _launchStrategy != null && _launchStrategy.IsValidPath(Path); }
        }
        
        /// <summary>
        /// Returns this command's argument string.
        /// </summary>
        /// <param name="bag">Property bag to retrieve attribute values with</param>
        /// <returns>This command's combined argument string.</returns>
        public string GetArguments(PropertyBag bag)
        {
            string args = string.Empty;
            foreach (ArgSegmentDefinition argSegment in ArgumentSegments)
            {
                args += argSegment.GetValue(AppID, bag);
            }
            return args;
        }
    }
}
