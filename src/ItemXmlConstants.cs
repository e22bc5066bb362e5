namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Common literals used by the item uixml reader.
    /// </summary>
    public static class ItemXmlConstants
    {
        /// <summary>
        /// The Diagnostic SelfTest Command article id .
        /// </summary>
        public static readonly string DiagnosticSelfTestCommandID = "selftest";
        
        /// <summary>
        /// The Diagnostic Reset Command article id .
        /// </summary>
        public static readonly string DiagnosticResetCommandID = "reset";
        
        /// <summary>
        /// The Diagnostic Self Cal Command article id .
        /// </summary>
        public static readonly string DiagnosticSelfCalCommandID = "selfcal";
        
        /// <summary>
        /// The update firmware command article id .
        /// </summary>
        public static readonly string UpdateFirmwareCommandID = "updatefirmware";
        
        /// <summary>
        /// The erase firmware command article id .
        /// </summary>
        public static readonly string EraseFirmwareCommandID = "erasefirmware";

        /// <summary>
        /// The change self-calibration password article id.
        /// </summary>
        public static readonly string ChangeCalPasswordCommandID = "changecalpassword";

        /// <summary>
        /// The device name property built-in property id.
        /// </summary>
        public static readonly string NamePropertyID = "name";

        /// <summary>
        /// The IPAddress built-in property id.
        /// </summary>
        public static readonly string IPAddressesPropertyID = "scs_ipaddr";

        /// <summary>
        /// The device status built-in property id.
        /// </summary>
        public static readonly string StatusPropertyID = "scs_status";

        /// <summary>
        /// The file suffix for uixml files with binding information.
        /// </summary>
        public static readonly string BindingXmlSuffix = "*.binding.xml";

        /// <summary>
        /// The file suffix for shared uixml files embedded in the device driver.
        /// </summary>
        public static readonly string SharedXmlSuffix = "*.shared.xml";
    }
}
