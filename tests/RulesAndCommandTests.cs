/*
 * Tests how the rules engine applies overrides to group and command view models and restores the
 * defined values once a condition stops holding. It also tests how browse actions build URLs, how
 * launch actions read their path and parameters from the registry, and how the property group
 * manager sets and queries display and writability across groups.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.Internal.Uixml.ObjectModel;
using NationalInstruments.SystemApi;
using Xunit;

namespace NationalInstruments.Internal.Uixml.Tests
{
    public class RulesAndCommandTests
    {
        [Fact]
        public void RulesOverrideThePropertyMessageAndCommandsAndUndoWhenTheyStopHolding()
        {
            // 7001 starts at 1, so the if holds and the switch falls to its default.
            var bag = Uixml.Device(null, 7000, "v", 7001, 1u);
            ItemDefinition definition;
            var group = Uixml.Group(bag, "<item id='i'><group id='g'>" +
                "<property id='p' caption='P' sysattr='7000' />" +
                "<message id='m' visible='false'>Old</message>" +
                "<command id='c' caption='C'><browse url='http://x' /></command></group>" +
                "<command id='top' caption='Top'><browse url='http://y' /></command>" +
                "<rules>" +
                "<if><condition><eq sysattr='7001' value='1' /></condition>" +
                "<setprop id='g.p' caption='New P' writable='true' /><setmsg id='g.m' visible='true' severity='error' text='New' /></if>" +
                "<switch><case><condition><eq sysattr='7001' value='2' /></condition><setprop id='g.p' visible='false' /><setcmd id='g.c' visible='false' /></case>" +
                "<default><setcmd id='top' enable='false' /></default></switch>" +
                "</rules></item>", out definition);
            var property = Uixml.Properties(group)["p"];
            var message = group.Messages.Single();
            var command = group.Commands.Single();
            var topLevel = new List<CommandModel> { new CommandModel(definition.TopLevelCommands.Single()) };
            var rules = new RulesEngine(definition.Rules);

            // The if rewrites the property and the message, and the default disables the top-level
            // command.
            rules.RefreshRules(new List<GroupViewModel> { group }, topLevel, bag);
            Assert.Equal("New P", property.Caption);
            Assert.True(property.Model.IsWritable);
            // The property is visible and attribute 7000 has a value, so it has content.
            Assert.True(property.HasContent);
            Assert.True(message.IsVisible);
            Assert.Equal("New", message.Message);
            Assert.Equal(MessageSeverity.Error, message.Severity);
            Assert.True(command.IsVisible);
            Assert.False(topLevel[0].IsEnabled);

            bag.SetProperty(new AttributeTag(7001), 2u);
            // With 7001 at 2 the if no longer holds and its overrides revert to the definition's
            // values. The case now hides the property and command, and the default stops applying,
            // so top is enabled again.
            rules.RefreshRules(new List<GroupViewModel> { group }, topLevel, bag);
            Assert.Equal("P", property.Caption);
            Assert.False(property.Model.IsWritable);
            // The property is hidden by the case, so it no longer has content.
            Assert.False(property.HasContent);
            Assert.False(message.IsVisible);
            Assert.Equal("Old", message.Message);
            Assert.Equal(MessageSeverity.Information, message.Severity);
            Assert.False(command.IsVisible);
            Assert.True(topLevel[0].IsEnabled);
        }

        [Fact]
        public void BrowseBuildsItsUrlFromTextConstantsTargetAddressAndFormattedAttributes()
        {
            var bag = Uixml.Device(null, 8000, 2.54);
            // {s} comes from the item's consts and {targetaddress} from the manager's host.
            ItemDefinition definition = new XmlItemManager("myhost", null, null).ParseMergedItem(bag,
                "<item id='i'><consts><str name='s'>cfg</str></consts>" +
                "<command id='b'><browse url='http://{targetaddress}/{s}/{v}?{unknown}'><param name='v' sysattr='8000'><numberformat precision='1' units='V' /></param></browse></command>" +
                "<command id='missing'><browse url='http://{v}'><param name='v' sysattr='8001' /></browse></command></item>");
            var commands = definition.TopLevelCommands.ToDictionary(command => command.ID);

            // 2.54 is formatted with precision 1 and unit V as "2.5V". The unknown placeholder
            // {unknown} is left as literal text.
            Assert.Equal("http://myhost/cfg/2.5V?{unknown}", ((BrowseAction)commands["b"].Action).GetUrl(bag));
            // Attribute 8001 is missing from the bag, so GetUrl throws ArgumentException. The
            // parse of the same command did not fail.
            Assert.Throws<System.ArgumentException>(() => ((BrowseAction)commands["missing"].Action).GetUrl(bag));
        }

        [Fact]
        public void LaunchTakesItsPathAndParametersFromTheRegistry()
        {
            // A unique app id keeps separate runs from sharing a registry key.
            string app = "UixmlTests" + System.Guid.NewGuid().ToString("N");
            string key = @"Software\National Instruments\UIXML\LaunchableApps\" + app;
            string path = Path.GetTempFileName();
            // The key is written under HKLM in the 64-bit view with a Path value and a mode value
            // for the regparam.
            using (var entry = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).CreateSubKey(key))
            {
                entry.SetValue("Path", path);
                entry.SetValue("mode", "fast");
            }

            try
            {
                var bag = Uixml.Device(null, 8000, 3u);
                var commands = new XmlItemManager(null, null, new RegistryLaunchStrategy()).ParseMergedItem(bag,
                    "<item id='i'><command id='run'><launch appid='" + app + "' args='-n {v} -m {mode}'><param name='v' sysattr='8000' /><regparam name='mode' /></launch></command>" +
                    "<command id='other'><launch appid='" + app + "x' args='{mode}'><regparam name='mode' /></launch></command>" +
                    "<command id='selftest' /></item>").TopLevelCommands.ToDictionary(command => command.ID);
                var launch = (LaunchAction)commands["run"].Action;
                var unregistered = (LaunchAction)commands["other"].Action;

                Assert.Equal(path, launch.Path);
                Assert.True(launch.IsValid);
                // {v} comes from attribute 8000 and {mode} from the registry value "mode".
                Assert.Equal("-n 3 -m fast", launch.GetArguments(bag));
                // The "x"-suffixed app id has no key, so there is no path, the action is invalid
                // and building its arguments throws.
                Assert.Null(unregistered.Path);
                Assert.False(unregistered.IsValid);
                Assert.Throws<System.ArgumentException>(() => unregistered.GetArguments(bag));
                // A command with no action gets the default caption "Self-Test" and requires a
                // save, unlike the launch command.
                Assert.True(commands["selftest"].RequiresSave());
                Assert.Equal("Self-Test", commands["selftest"].Caption);
                Assert.False(commands["run"].RequiresSave());
            }
            finally
            {
                // The key and the temp file are removed even if an assertion fails.
                RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).DeleteSubKeyTree(key);
                File.Delete(path);
            }
        }

        [Fact]
        public void GroupManagerSetsAndQueriesDisplayAndWritabilityByGroup()
        {
            var bag = Uixml.Device(null, 9000, 1u);
            var manager = new SysApiPropertyGroupManager(bag);
            var present = new SingleValuePropertyModel(bag, new AttributeTag(9000));
            var absent = new SingleValuePropertyModel(bag, new AttributeTag(9001));
            // absent belongs to both groups and present only to a.
            manager.AddModelsToGroup("a", present, absent);
            manager.AddModelsToGroup("b", absent);

            // a is visible because present's attribute 9000 exists in the bag.
            Assert.True(manager.AreAnyVisible("a"));
            // b holds only absent, whose 9001 is missing. An unknown group name makes the query
            // false rather than throwing.
            Assert.False(manager.AreAnyVisible("b", "nogroup"));
            manager.SetShouldDisplay(false, "a");
            Assert.False(manager.AreAnyVisible("a"));
            manager.SetShouldDisplay(true, "b");
            // Displaying b reaches only absent, so present stays hidden.
            Assert.False(present.ShouldDisplay);
            Assert.False(manager.AreAnyWritable("a"));
            manager.SetIsWritable(true, "b");
            // Making b writable also makes a report writable, because absent is in both groups,
            // while present stays read-only.
            Assert.True(manager.AreAnyWritable("a"));
            Assert.False(present.IsWritable);
        }
    }
}
