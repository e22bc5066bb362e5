/*
 * Tests how item definitions are loaded for a bound bag and merged. It covers shared command
 * templates chosen by version, the merging of two bound items' groups with localized constants,
 * blacklisting, ordering and weights, caching, moving a device to a new URI, and a missing
 * definition file. ParseMergedItem is also used directly, to check tie-breaking by driver weight
 * and parser rejections without any retrieval.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using NationalInstruments.SystemApi;
using Xunit;

namespace NationalInstruments.Internal.Uixml.Tests
{
    public class DefinitionTests
    {
        [Fact]
        public void SharedCommandPicksItsTemplateByVersionAndFillsItsParameter()
        {
            // {0} is the version. The doubled braces survive string.Format as literal
            // {targetaddress} and {m} placeholders for the command to fill.
            string template = "<commandtemplate id='doc' version='{0}' caption='v{0}'><browse url='http://{{targetaddress}}/{0}/{{m}}'><templateparam name='m' prefix='?m=' /></browse></commandtemplate>";
            string folder = Uixml.Folder(
                "d.binding.xml", "<binding sysexpert='drv' />",
                "t.shared.xml", "<shared>" + string.Format(template, "1.0") + string.Format(template, "1.5") + string.Format(template, "2.0") + "</shared>",
                "d.def.xml", "<item sysexpert='drv'>" +
                    "<sharedcommand id='latest' template='doc'><param name='m' sysattr='12' /></sharedcommand>" +
                    "<sharedcommand id='exact' template='doc' version='1.5' />" +
                    "<sharedcommand id='min' template='doc' minversion='1.2' />" +
                    "<sharedcommand id='max' template='doc' maxversion='1.9' />" +
                    "<sharedcommand id='within' template='doc' minversion='1.0' maxversion='1.4' caption='Own' />" +
                    "<sharedcommand id='none' template='doc' minversion='3.0' />" +
                    "</item>");
            // The host given here is what fills {targetaddress} in the URLs below.
            var manager = new XmlItemManager("myhost", new FileSystemXmlRetrievalStrategy(folder), null);
            var bag = Uixml.Device("drv", AttributeTag.ModelName, "M1");

            var commands = Uixml.Load(manager, bag).TopLevelCommands.ToDictionary(command => command.ID);

            // With no version attributes, the highest version, 2.0, is picked.
            Assert.Equal("v2.0", commands["latest"].Caption);
            // Parameter m takes attribute 12, the model name "M1", and the template parameter's
            // "?m=" prefix is put in front of it.
            Assert.Equal("http://myhost/2.0/?m=M1", ((BrowseAction)commands["latest"].Action).GetUrl(bag));
            Assert.Equal("v1.5", commands["exact"].Caption);
            // The minimum is 1.2, so the highest version at or above it, 2.0, wins.
            Assert.Equal("v2.0", commands["min"].Caption);
            // The maximum is 1.9, so the highest version at or below it, 1.5, wins.
            Assert.Equal("v1.5", commands["max"].Caption);
            // Only 1.0 lies within 1.0 to 1.4, and the command's own caption replaces the
            // template's.
            Assert.Equal("Own", commands["within"].Caption);
            // No m parameter is given for this command, so the template parameter and its prefix
            // are dropped and the URL ends at "/1.0/".
            Assert.Equal("http://myhost/1.0/", ((BrowseAction)commands["within"].Action).GetUrl(bag));
            // No template is at or above 3.0, so the command is left out rather than failing the
            // load.
            Assert.False(commands.ContainsKey("none"));
            Assert.Equal(XmlLoadResult.AlreadyLoaded, Uixml.Wait(done => manager.BeginLoadSharedTemplates(done, null)));
        }

        [Fact]
        public void LoadsAndMergesTheBoundItemsDefinitions()
        {
            // Both items bind to drv, so their definitions are merged. base also has a neutral
            // constants file and an English one.
            string folder = Uixml.Folder(
                "base.binding.xml", "<binding sysexpert='drv' />",
                "extra.binding.xml", "<binding sysexpert='drv' />",
                "base.const.xml", "<strings><str name='cap'>Plain</str></strings>",
                "base.const.en.xml", "<strings><str name='cap'>English</str></strings>",
                "base.def.xml", "<item sysexpert='drv'>" +
                    "<group id='g' caption='{cap}' order='2'>" +
                    "<property id='p1' caption='Base P1' sysattr='3000' />" +
                    "<property id='p2' caption='Base P2' sysattr='3001' order='1' />" +
                    "<command id='c1' caption='Base C1'><browse url='http://a' /></command>" +
                    "<command id='hidden' caption='Blacklisted'><browse url='http://b' /></command>" +
                    "<command id='plain' caption='No action' />" +
                    "<command id='reset' /></group>" +
                    "<group id='h' caption='H' order='1' /></item>",
                "extra.def.xml", "<item sysexpert='drv'><group id='g' order='2'>" +
                    "<property id='p1' sysattr='3002' weight='5' />" +
                    "<command id='c1' caption='Extra C1' weight='5'><browse url='http://c' /></command>" +
                    "</group></item>");
            var manager = new XmlItemManager(null, new FileSystemXmlRetrievalStrategy(folder), null);
            // The blacklist is set before loading so that the hidden command is removed during the
            // merge.
            manager.AddBlacklistedActionId("hidden");
            var bag = Uixml.Device("drv");

            ItemDefinition definition;
            // Both the current and the default-thread UI culture are saved and set to en-GB. The
            // finally block restores them so that other tests are unaffected.
            CultureInfo culture = CultureInfo.CurrentUICulture, threadCulture = CultureInfo.DefaultThreadCurrentUICulture;
            try
            {
                CultureInfo.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("en-GB");
                definition = Uixml.Load(manager, bag);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
                CultureInfo.DefaultThreadCurrentUICulture = threadCulture;
            }

            // Groups are ordered by their order attribute: h (1) comes before g (2).
            Assert.Equal(new[] { "h", "g" }, definition.PropertyGroups.Select(group => group.ID));
            GroupDefinition merged = definition.PropertyGroups[1];
            // {cap} resolves through base.const.en.xml, so en-GB falls back to the English
            // constants instead of the neutral ones.
            Assert.Equal("English", merged.Caption);
            var properties = merged.Contents.Cast<PropertyDefinition>().ToList();
            // p2 has order 1 and is placed before p1, which has none.
            Assert.Equal(new[] { "p2", "p1" }, properties.Select(property => property.ID));
            Assert.Equal(new AttributeTag(3002), properties[1].SysAttr);
            // extra's p1, with weight 5, overrides the sysattr, while the caption that extra omits
            // is kept from base. The merge works field by field.
            Assert.Equal("Base P1", properties[1].Caption);
            // hidden is removed by the blacklist and plain, which has no action, is dropped. reset
            // takes its default caption and is listed before c1.
            Assert.Equal(new[] { "reset", "c1" }, merged.Commands.Select(command => command.ID));
            Assert.Equal("Reset", merged.Commands[0].Caption);
            Assert.Equal("Extra C1", merged.Commands[1].Caption);

            // Cached: the files are no longer read.
            foreach (string file in Directory.GetFiles(folder, "*.def.xml"))
            {
                // Deleting the definition files shows that the next load is served from the cache.
                File.Delete(file);
            }

            XmlLoadResult result;
            Assert.Equal(2, Uixml.LoadDefinition(manager, bag, out result).PropertyGroups.Count);
            Assert.Equal(XmlLoadResult.Success, result);

            // A device that moves to a new URI keeps its binding.
            string oldUri = (string)bag[AttributeTag.ItemURI];
            bag.SetProperty(AttributeTag.ItemURI, "dev://moved");
            // A bag whose URI the manager does not know throws InvalidOperationException.
            // ChangeItemUri moves the existing binding to the new URI.
            Assert.Throws<InvalidOperationException>(() => Uixml.LoadDefinition(manager, bag, out result));
            manager.ChangeItemUri(oldUri, "dev://moved");
            Assert.NotNull(Uixml.LoadDefinition(manager, bag, out result));
        }

        [Fact]
        public void MissingDefinitionFileGivesIncompleteData()
        {
            // The binding exists but has no matching definition file.
            var manager = new XmlItemManager(null, new FileSystemXmlRetrievalStrategy(Uixml.Folder("ghost.binding.xml", "<binding sysexpert='drv' />")), null);
            Uixml.Wait(done => manager.BeginLoadBindings(done, null));
            var bag = Uixml.Device("drv");
            bool changed;
            manager.Bind(bag, out changed);

            XmlLoadResult result;
            // The definition comes back null with IncompleteData rather than as a partial
            // definition.
            Assert.Null(Uixml.LoadDefinition(manager, bag, out result));
            Assert.Equal(XmlLoadResult.IncompleteData, result);
        }

        [Fact]
        public void EqualWeightsAreDecidedByTheDriversWeightInTheBag()
        {
            // Device sets drvA at index 0 with weight 1. drvB sits at index 1 with weight 9, and
            // NumberOfDrivers is 2.
            var bag = Uixml.Device("drvA", AttributeTag.DriverProgName0 + 1, "drvB", AttributeTag.DriverWeight0 + 1, 9, AttributeTag.NumberOfDrivers, 2);
            string xml = "<definitions>" +
                "<item id='a' sysexpert='drvA'><group id='g' caption='A'><property id='p' caption='From A' sysattr='3100' /></group></item>" +
                "<item id='b' sysexpert='drvB'><group id='g' caption='B'><property id='p' caption='From B' sysattr='3100' /></group></item>" +
                "</definitions>";

            // Neither item has a weight, so they tie and the group is taken from the item whose
            // driver weighs more in the bag: drvB with 9 beats drvA with 1.
            ItemDefinition definition = new XmlItemManager(null, null, null).ParseMergedItem(bag, xml);

            Assert.Equal("B", definition.PropertyGroups.Single().Caption);
            Assert.Equal("From B", ((PropertyDefinition)definition.PropertyGroups[0].Contents.Single()).Caption);

            bag.SetProperty(AttributeTag.DriverWeight0, 20);
            // Raising drvA's weight to 20 flips the tie to item a.
            Assert.Equal("A", new XmlItemManager(null, null, null).ParseMergedItem(bag, xml).PropertyGroups[0].Caption);
        }

        [Fact]
        public void ParserRejectsAVisiblePropertyWithoutSysattrAndAnUnknownType()
        {
            var manager = new XmlItemManager(null, null, null);
            var bag = Uixml.Device(null);

            // A visible property without a sysattr makes the whole item parse to null.
            Assert.Null(manager.ParseMergedItem(bag, "<item id='i'><group id='g'><property id='p' /></group></item>"));
            // An unknown type, float, also rejects the item.
            Assert.Null(manager.ParseMergedItem(bag, "<item id='i'><group id='g'><property id='p' sysattr='1' type='float' /></group></item>"));
            // A hidden property may omit sysattr, and uint is an accepted type.
            Assert.NotNull(manager.ParseMergedItem(bag, "<item id='i'><group id='g'><property id='p' visible='false' /><property id='q' sysattr='1' type='uint' /></group></item>"));
        }
    }
}
