/*
 * Stand-in for the device-attribute API (NationalInstruments.SystemApi), which can't be had here.
 * The attribute types, bus and service kinds, change notification and error that its callers name.
 */
using System;

namespace NationalInstruments.SystemApi
{
    /// <summary>
    /// The type of an attribute's value; the second name of a type is the same value.
    /// </summary>
    public enum PropertyType
    {
        String = 0,
        SysProperty = 0,
        Bool = 1,
        Boolean = 1,
        Int32 = 2,
        I32 = 2,
        UInt32 = 3,
        U32 = 3,
        Double = 4,
        Guid = 5,
        Timestamp = 6,
        DateTime = 6
    }

    /// <summary>
    /// Bus kinds a device connects to or provides; bags hold them as uint.
    /// </summary>
    public enum AttrBusType : uint
    {
        PXI = 1,
        USB,
        Network,
        Serial,
        GPIB,
        CAN,
        Firewire,
        cRIO,
        cDAQ,
        BlockAndCard,
        SwitchModuleCarrier,
        FlexRIO
    }

    /// <summary>
    /// Services a device offers; bags hold them as uint.
    /// </summary>
    public enum ServiceType : uint
    {
        SystemServices = 1,
        FPGA
    }

    /// <summary>
    /// Names the attribute that was added, changed or removed.
    /// </summary>
    public class PropertyEventArgs : EventArgs
    {
        public PropertyEventArgs(AttributeTag tagID)
        {
            TagID = tagID;
        }

        public AttributeTag TagID { get; private set; }
    }

    /// <summary>
    /// Raised when an attribute cannot be read.
    /// </summary>
    public class SysApiException : Exception
    {
        public SysApiException(string message)
            : base(message)
        {
        }
    }
}
