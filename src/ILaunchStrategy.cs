namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// A set of actions to take put on the launch pad object depending on where
    /// and how the app was launched
    /// </summary>
    public interface ILaunchStrategy
    {
        /// <summary>
        /// Looks up the value of a named parameter for an application.
        /// </summary>
        /// <param name="appID">the application to look up</param>
        /// <param name="name">the parameter name</param>
        /// <returns>the parameter value</returns>
        string LookupAppParameter(string appID, string name);

        /// <summary>
        /// Checks whether a path is valid
        /// </summary>
        /// <param name="path">path to test</param>
        /// <returns>true if the strategy thinks this is a valid path, false otherwise</returns>
        bool IsValidPath(string path);
    }
}
