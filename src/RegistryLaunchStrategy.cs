using System.IO;
using Microsoft.Win32;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// RegistryLaunchStrategy is an implementation of ILaunchStrategy that stores parameters in the
    /// registry under key Software/National Instruments/UIXML/LaunchableApps/[id].
    /// </summary>
    public class RegistryLaunchStrategy : ILaunchStrategy
    {
        internal const string RegistryPath = @"Software\National Instruments\UIXML\LaunchableApps\";

        /// <summary>
        /// Returns the value of the specified param for the given app id.
        /// </summary>
        /// <param name="appID">Application ID</param>
        /// <param name="name">Parameter name</param>
        /// <returns>Parameter value as a string, or null if it is not found</returns>
        public virtual string LookupAppParameter(string appID, string name)
        {
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var key = baseKey.OpenSubKey(RegistryPath + appID))
            {
                if (key != null)
                {
                    object value = key.GetValue(name);
                    if (value != null)
                    {
                        return value.ToString();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true if the specified path is valid.
        /// </summary>
        public virtual bool IsValidPath(string path)
        {
            return File.Exists(path);
        }
    }
}
