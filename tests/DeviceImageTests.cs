/*
 * Checks that MediaManager picks a device image id from the bus, service, slot, model and class
 * attributes in a bag, including the fallback when no attribute matches.
 */
using NationalInstruments.Internal.Media;
using NationalInstruments.SystemApi;
using Xunit;

namespace NationalInstruments.Internal.Uixml.Tests
{
    public class DeviceImageTests
    {
        [Fact]
        public void ImageIdFollowsServicesBusesAndClass()
        {
            // With a PXI bus and a system-services service, the result is PXIController even
            // though an FPGA service is listed first.
            Assert.Equal("PXIController", MediaManager.GetDeviceImageId(Uixml.Device(null,
                AttributeTag.ConnectsToBusType, (uint)AttrBusType.PXI, AttributeTag.NumberOfServices, 2,
                AttributeTag.ServiceType0, (uint)ServiceType.FPGA, AttributeTag.ServiceType0 + 1, (uint)ServiceType.SystemServices)));
            // A device whose single service is FPGA gets the FPGA image.
            Assert.Equal("FPGA", MediaManager.GetDeviceImageId(Uixml.Device(null,
                AttributeTag.NumberOfServices, 1, AttributeTag.ServiceType0, (uint)ServiceType.FPGA)));
            // A cDAQ provider with four slots is a chassis.
            Assert.Equal("cDAQChassis", MediaManager.GetDeviceImageId(Uixml.Device(null,
                AttributeTag.ProvidesBusType, (uint)AttrBusType.cDAQ, AttributeTag.ProvidesNumSlots, 4)));
            // A single-slot cDAQ provider that connects over the network gets its own id.
            Assert.Equal("cDAQ9191", MediaManager.GetDeviceImageId(Uixml.Device(null,
                AttributeTag.ProvidesBusType, (uint)AttrBusType.cDAQ, AttributeTag.ProvidesNumSlots, 1, AttributeTag.ConnectsToBusType, (uint)AttrBusType.Network)));
            Assert.Equal("PXI", MediaManager.GetDeviceImageId(Uixml.Device(null,
                AttributeTag.ConnectsToBusType, (uint)AttrBusType.PXI, AttributeTag.SlotNumber, 3)));
            // A USB device is identified here by its model name.
            Assert.Equal("myDAQ", MediaManager.GetDeviceImageId(Uixml.Device(null,
                AttributeTag.ConnectsToBusType, (uint)AttrBusType.USB, AttributeTag.ModelName, "NI myDAQ")));
            // A serial bus binding named LPT1 gives the Parallel image.
            Assert.Equal("Parallel", MediaManager.GetDeviceImageId(Uixml.Device(null,
                AttributeTag.ConnectsToBusType, (uint)AttrBusType.Serial, AttributeTag.SerialPortBinding, "LPT1")));
            Assert.Equal("RTSICable", MediaManager.GetDeviceImageId(Uixml.Device(null, AttributeTag.ProvidesSyncType, 1u)));
            Assert.Equal("NIDevice", MediaManager.GetDeviceImageId(Uixml.Device(null, AttributeTag.IsProductNI, true)));
            // A bag with none of these attributes falls through to UnknownDevice.
            Assert.Equal("UnknownDevice", MediaManager.GetDeviceImageId(Uixml.Device(null)));
        }
    }
}
