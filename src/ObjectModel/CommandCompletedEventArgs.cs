/*
 * Carries the outcome of a finished command to its event handlers: an integer error code, a
 * detailed result string and an opaque user object. All three are fixed at construction and
 * exposed through read-only properties.
 */
using System;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// Represents the command complete event arguments to be raised on a 
    /// command completion event.
    /// </summary>
    public class CommandCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs a new set of command completed event args.
        /// </summary>
        /// <param name="errorCode">
        /// Determines whether the command was successful or not by 
        /// returning 
        /// the simple error code returned from the AddNewSmart instance.
        /// </param>
        /// <param name="detailedResults"> 
        /// Returns the detailed results returned from the 
        /// AddNewSmart instance.
        /// </param>
        /// <param name="userData">A simple way to pass data to the wrapping plugin's callback.</param>
        public CommandCompletedEventArgs(int errorCode, string detailedResults, object userData)
        {
            // The constructor stores its arguments as given, without checking them. A null
            // detailed result or user object therefore reaches handlers unchanged, and the meaning
            // of the error code is left to the code that raises the event.
            ErrorCode = errorCode;
            DetailedResults = detailedResults;
            UserData = userData;
        }

        /// <summary>
        /// Returns the simple error code returned from the AddNewSmart instance.
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// Returns the detailed results returned from the AddNewSmart instance.
        /// </summary>
        public string DetailedResults { get; private set; }

        /// <summary>
        /// A place to pass arbitrary data into the event handler the wrapping layer
        /// sets up.  This is a simple way to pass data back to the wrapping plugin.
        /// </summary>
        public object UserData { get; private set; }
    }
}
