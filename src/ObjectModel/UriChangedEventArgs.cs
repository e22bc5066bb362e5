/*
 * Event data for navigation, carrying the URI strings the app moves from and to. Both values are
 * stored exactly as passed, with no validation, so either may be null or empty. Setters are
 * private, so the values cannot change after construction.
 */
using System;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// URI Changed event args
    /// Provides the URIs that the app has navigated from and to
    /// </summary>
    public class UriChangedEventArgs : EventArgs
    {
        /// <summary>
        /// A new instance of the UriChangedEventArgs object
        /// </summary>
        /// <param name="oldUri">A string that represents the URI that the app is navigating from</param>
        /// <param name="newUri">A string that represents the URI that the app is navigating to</param>
        public UriChangedEventArgs(string oldUri, string newUri)
        {
            this.OldUri = oldUri;
            this.NewUri = newUri;
        }

        /// <summary>
        /// Returns the Uri of the link that the application is navigating from
        /// </summary>
        public string OldUri { get; private set; }

        /// <summary>
        /// Returns the Uri of the link that the application is navigating to
        /// </summary>
        public string NewUri { get; private set; }
    }
}
