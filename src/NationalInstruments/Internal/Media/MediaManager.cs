/*
 * Picks an image key string for a device from its property bag attributes. The checks in
 * GetDeviceImageId run in a fixed order and the first match wins: system services first, then FPGA
 * service, then the bus the device provides, then the sync flag, then the bus it connects to, and
 * finally an NI-product fallback. BagHasService supports this by scanning the numbered service
 * attributes. A separate helper converts a GDI bitmap into a WPF BitmapSource and frees the GDI
 * handle.
 */
using System;
using System.Linq;
using NationalInstruments.SystemApi;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using System.Drawing;
using System.Runtime.InteropServices;

namespace NationalInstruments.Internal.Media
{
    public static class MediaManager
    {
        public static string GetDeviceImageId(PropertyBag bag)
        {
            string imageId;
            // Bag values are boxed, and unboxing needs the exact type, hence the uint cast and 0U
            // default. A missing attribute becomes bus type 0.
            AttrBusType busType = (AttrBusType) (uint) bag.GetPropertyOrDefault(AttributeTag.ConnectsToBusType, 0U);
            AttrBusType provides = (AttrBusType) (uint) bag.GetPropertyOrDefault(AttributeTag.ProvidesBusType, 0U);
            // True only when the attribute exists and equals 1.
            bool providesSync = bag.ContainsProperty(AttributeTag.ProvidesSyncType) && ((uint) bag[AttributeTag.ProvidesSyncType] == 1);
            // A missing slot number becomes -1, so the PXI check further down treats it as having
            // no slot.
            int slotNumber = (int) bag.GetPropertyOrDefault(AttributeTag.SlotNumber, -1);
            string deviceClass = (string) bag.GetPropertyOrDefault(AttributeTag.SystemDeviceClass, string.Empty);

            //Determine system devices first (they can have other features)
            if (bag.BagHasService(ServiceType.SystemServices))
            {
                //cRIO controllers are everywhere
                if (busType == AttrBusType.cRIO)
                {
                    imageId = "cRIOController";
                }
                //But PXI controllers are the only kind on PXI bus
                else if (busType == AttrBusType.PXI)
                {
                    imageId = "PXIController";
                }
                else
                {
                    // A system on any other bus is "VirtualBench" only when the device class
                    // matches exactly, otherwise "System".
                    imageId = (deviceClass == "VirtualBench") ? "VirtualBench" : "System";
                }
            }
            else if(bag.BagHasService(ServiceType.FPGA))
            {
                imageId = "FPGA";
            }
            else if (provides == AttrBusType.cDAQ)
            {
                // For example, one slot on a Network bus gives "cDAQ9191", one slot on another bus
                // gives "cDAQSingle", and four slots, or a missing count read as 0, give
                // "cDAQChassis".
                if ((int)bag.GetPropertyOrDefault(AttributeTag.ProvidesNumSlots, 0) == 1)
                {
                    // Check that we don't have a 9191
                   if (busType == AttrBusType.Network)
                   {
                       imageId = "cDAQ9191";
                   }
                   else 
                   {
                       imageId = "cDAQSingle";
                   }
                }
                else
                {
                    imageId = "cDAQChassis";
                }
            }
            else if (provides == AttrBusType.BlockAndCard && (bool)bag.GetPropertyOrDefault(AttributeTag.ItemIsChassis, false))
            {
                imageId = "SwitchBlockChassis";
            }
            else if(provides == AttrBusType.cRIO)
            {
                imageId = "cRIOBackplane";
            }
            else if ((provides == AttrBusType.PXI) && (bool)bag.GetPropertyOrDefault(AttributeTag.ItemIsChassis, false))
            {
                imageId = "PXIChassis";
            }
            else if (provides == AttrBusType.GPIB)
            {
                imageId = "GPIB";
            }
            else if (provides == AttrBusType.CAN)
            {
                imageId = "Serial";
            }
            else if(providesSync)
            {
                // Checked after all provided-bus branches, so a device that provides GPIB and also
                // has the sync flag still gets "GPIB".
                imageId = "RTSICable";
            }
            else if (busType == AttrBusType.PXI)
            {
                string modelName = (string)bag.GetPropertyOrDefault(AttributeTag.ModelName, string.Empty);
                // For example, slot 3 gives "PXI". A missing slot (-1) gives "PXI" only if the
                // model name contains "PXI", otherwise "PCI".
                imageId = (slotNumber > 0) || modelName.Contains("PXI") ? "PXI" : "PCI";
            }
            else if (busType == AttrBusType. USB)
            {
                string modelName = (string)bag.GetPropertyOrDefault(AttributeTag.ModelName, string.Empty);
                if (modelName.Contains("myDAQ"))
                {
                    imageId = "myDAQ";
                }
                else if (deviceClass== "VirtualBench")
                {
                    imageId = "VirtualBenchUSB";
                }
                else
                {
                    imageId = "USB";
                }
            }
            else if (busType == AttrBusType.Network)
            {
                imageId = (deviceClass == "VirtualBench") ? "VirtualBenchWLS" : "Network";
            }
            else if (busType == AttrBusType.Serial)
            {
                string portBinding = (string)bag.GetPropertyOrDefault(AttributeTag.SerialPortBinding, string.Empty);
                // A binding starting with "LPT" gives "Parallel"; an empty or missing binding
                // gives "Serial".
                imageId = (!string.IsNullOrEmpty(portBinding) && portBinding.StartsWith("LPT")) ? "Parallel" : "Serial";
            }
            else if ((busType == AttrBusType.cRIO) || (busType == AttrBusType.cDAQ))
            {
                // Reached only without system services, since a system on a cRIO bus was already
                // handled above.
                imageId = "cSeries";
            }
            else if ((busType == AttrBusType.BlockAndCard) || (busType == AttrBusType.SwitchModuleCarrier))
            {
                imageId = "SwitchBlockCard";
            }
            else if (busType == AttrBusType.GPIB)
            {
                imageId = "GPIBDevice";
            }
            else if (busType == AttrBusType.Firewire)
            {
                imageId = "Firewire";
            }
            else if (busType == AttrBusType.FlexRIO)
            {
                imageId = "FlexRIOModule";
            }
            else
            {
                // Used when no bus or service matched.
                imageId = (bool)bag.GetPropertyOrDefault(AttributeTag.IsProductNI, false) ? "NIDevice" : "UnknownDevice";
            }

            return imageId;
        }

        /// <summary>
        /// Traverses a property bag and returns true if the property bag has a service matching "service"
        /// </summary>
        /// <param name="bag"></param>
        /// <param name="service"></param>
        /// <returns></returns>
        private static bool BagHasService(this PropertyBag bag, ServiceType service)
        {
            // Services sit in consecutive tags starting at ServiceType0. A count of 2 reads
            // ServiceType0 and the tag after it, and a count of 0 returns false.
            int serviceCount = (int) bag.GetPropertyOrDefault(AttributeTag.NumberOfServices, 0);
            for (int serviceCounter = 0; serviceCounter < serviceCount; serviceCounter++)
            {
                // Read through the indexer, not with a default, for every index below the count.
                if ((ServiceType)(uint)bag[AttributeTag.ServiceType0 + serviceCounter] == service)
                {
                    return true;
                }
            }
            return false;
        }

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>Converts a System.Drawing.Bitmap into a WPF BitmapSource.</summary>
        /// <remarks>Uses GDI to do the conversion. Hence the call to the marshalled DeleteObject.</remarks>
        /// <param name="bitmap">The source bitmap.</param>
        /// <returns>A BitmapSource</returns>
        public static BitmapSource GetBitmapSourceFromBitmap(Bitmap bitmap)
        {
            // GetHbitmap creates a GDI bitmap handle that must be released with DeleteObject.
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                // No palette is passed, Int32Rect.Empty means the whole bitmap, and default size
                // options are used.
                return Imaging.CreateBitmapSourceFromHBitmap(
                          hBitmap,
                         IntPtr.Zero,
                           Int32Rect.Empty,
                           System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // Runs in finally, so the handle is released whether or not the conversion throws.
                DeleteObject(hBitmap);
            }
        }
    }
}
