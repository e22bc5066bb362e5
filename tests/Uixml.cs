// Helpers that join the library the way its caller does: a uixml folder on disk, a device's bag
// from the stand-in, the manager's loads waited for, and view models built over a definition.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.Internal.Uixml;
using NationalInstruments.Internal.Uixml.ObjectModel;
using NationalInstruments.SystemApi;
using Xunit;

namespace NationalInstruments.Internal.Uixml.Tests
{
    internal static class Uixml
    {
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "uixml-tests-" + Guid.NewGuid().ToString("N"));

        static Uixml()
        {
            EventHandler removeFolders = (sender, e) => { if (Directory.Exists(Root)) Directory.Delete(Root, true); };
            AppDomain.CurrentDomain.DomainUnload += removeFolders;
            AppDomain.CurrentDomain.ProcessExit += removeFolders;
        }

        // Writes each file name and content pair into a new folder and returns its path.
        public static string Folder(params string[] nameThenContent)
        {
            string folder = Path.Combine(Root, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            for (int i = 0; i < nameThenContent.Length; i += 2)
            {
                File.WriteAllText(Path.Combine(folder, nameThenContent[i]), nameThenContent[i + 1]);
            }

            return folder;
        }

        // A device with one driver, then tag and value pairs (int or AttributeTag tags).
        public static PropertyBag Device(string driver, params object[] tagThenValue)
        {
            var bag = new PropertyBag();
            bag.SetProperty(AttributeTag.ItemURI, "dev://" + Guid.NewGuid().ToString("N"));
            bag.SetProperty(AttributeTag.NumberOfDrivers, driver == null ? 0 : 1);
            if (driver != null)
            {
                bag.SetProperty(AttributeTag.DriverProgName0, driver);
                bag.SetProperty(AttributeTag.DriverWeight0, 1);
            }

            for (int i = 0; i < tagThenValue.Length; i += 2)
            {
                object tag = tagThenValue[i];
                bag.SetProperty(tag is AttributeTag ? (AttributeTag)tag : new AttributeTag((int)tag), tagThenValue[i + 1]);
            }

            return bag;
        }

        public static XmlLoadResult Wait(Action<XmlLoadedCallback> begin)
        {
            var result = XmlLoadResult.RequestFailed;
            using (var done = new ManualResetEvent(false))
            {
                begin((loadResult, state) => { result = loadResult; done.Set(); });
                Assert.True(done.WaitOne(10000), "The load never called back.");
            }

            return result;
        }

        public static ItemDefinition LoadDefinition(XmlItemManager manager, PropertyBag bag, out XmlLoadResult result)
        {
            ItemDefinition definition = null;
            var loaded = XmlLoadResult.RequestFailed;
            using (var done = new ManualResetEvent(false))
            {
                manager.BeginLoadItemDefinition(bag, (loadResult, merged, state) => { loaded = loadResult; definition = merged; done.Set(); }, null);
                Assert.True(done.WaitOne(10000), "The load never called back.");
            }

            result = loaded;
            return definition;
        }

        // Loads bindings and shared templates from the folder, binds the bag and loads its definition.
        public static ItemDefinition Load(XmlItemManager manager, PropertyBag bag)
        {
            Wait(done => manager.BeginLoadBindings(done, null));
            Wait(done => manager.BeginLoadSharedTemplates(done, null));
            bool changed;
            Assert.True(manager.Bind(bag, out changed));
            XmlLoadResult result;
            ItemDefinition definition = LoadDefinition(manager, bag, out result);
            Assert.Equal(XmlLoadResult.Success, result);
            return definition;
        }

        // Parses an item from a string and builds the view model of its first group.
        public static GroupViewModel Group(PropertyBag bag, string itemXml, out ItemDefinition definition)
        {
            definition = new XmlItemManager("myhost", null, null).ParseMergedItem(bag, itemXml);
            return new GroupViewModel(bag, definition.PropertyGroups[0], new SysApiPropertyGroupManager(bag), null);
        }

        // Runs the action with the thread's culture set to the named one, then puts the old one back.
        public static void InCulture(string name, Action action)
        {
            CultureInfo old = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(name);
            try
            {
                action();
            }
            finally
            {
                CultureInfo.CurrentCulture = old;
            }
        }

        public static Dictionary<string, PropertyViewModel> Properties(GroupViewModel group)
        {
            return group.Subgroups.SelectMany(subgroup => subgroup.Properties).OfType<PropertyViewModel>()
                .ToDictionary(property => property.PropertyDefinition.ID);
        }
    }
}
