/*
 * Builds the URL for a command that opens a browser by joining the values of its argument segments
 * in order.
 */
using System;
using System.Collections.Generic;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Defines the action to be taken when the user clicks the command element in the UI.  The
    /// parent command element must specify a caption.
    /// </summary>
    public class BrowseAction : CommandAction
    {
        /// <summary>
        /// Creates a command action definition that opens a browser when clicked.
        /// </summary>
        /// <param name="urlSegments">The list of arguments to be appended to construct the url.</param>
        public BrowseAction(List<ArgSegmentDefinition> urlSegments)
        {
            // The list is stored as given, so later changes by the caller appear in GetUrl, and a
            // null list makes GetUrl throw.
            ArgumentSegments = urlSegments;
        }

        /// <summary>
        /// Validates the definition.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Nothing is checked here; an empty URL is detected only when GetUrl runs.
                return true;
            }
        }

        /// <summary>
        /// Gets the url to be browsed to.
        /// </summary>
        /// <param name="bag">The device's property bag.</param>
        /// <returns>The url to open.</returns>
        public string GetUrl(PropertyBag bag)
        {
            String url = String.Empty;
            foreach(ArgSegmentDefinition arg in ArgumentSegments)
            {
                // Each segment is read with an empty application ID and appended with no
                // separator, so a segment that returns an empty string adds nothing.
                url += arg.GetValue(String.Empty, bag);
            }

            if (String.IsNullOrEmpty(url))
            {
                throw new ArgumentException("The url of a browse command cannot be empty.");
            }

            return url;
        }
    }
}
