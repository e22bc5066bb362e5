// The library's caller, once, end to end: bind a device from a uixml folder, load its definition,
// build the view models, apply the rules, print them, change an attribute and print them again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.Internal.Media;
using NationalInstruments.Internal.Uixml;
using NationalInstruments.Internal.Uixml.ObjectModel;
using NationalInstruments.SystemApi;

namespace UixmlExample
{
    public static class Program
    {
        /// <summary>
        /// The demo runs in a fixed order: it loads the bindings, then the shared templates, then
        /// binds the bag, loads the definition, builds the models, and prints before and after one
        /// attribute change.
        /// </summary>
        public static void Main(string[] args)
        {
            // The first argument names the uixml folder; without one, a "uixml" folder under the
            // application's base directory is used.
            string folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "uixml");
            // The chosen folder goes to the file-system retrieval strategy, which is the only
            // place the folder is used.
            var manager = new XmlItemManager(string.Empty, new FileSystemXmlRetrievalStrategy(folder), new RegistryLaunchStrategy());

            // The bag stands in for a device. Bind and BeginLoadItemDefinition both read it, so it
            // is filled before either is called.
            var bag = new PropertyBag();
            bag.SetProperty(AttributeTag.ItemURI, "demo://dev1");
            bag.SetProperty(AttributeTag.NumberOfDrivers, 1);
            bag.SetProperty(AttributeTag.DriverProgName0, "demodriver");
            bag.SetProperty(AttributeTag.DriverWeight0, 10);
            bag.SetProperty(AttributeTag.ModelName, "USB-DEMO");
            // The bus kind is stored as a uint, the form the bag holds bus kinds in.
            bag.SetProperty(AttributeTag.ConnectsToBusType, (uint)AttrBusType.USB);
            // Tags 1000 and up have no named field on AttributeTag, so they are built from their
            // number.
            bag.SetProperty(new AttributeTag(1000), "01A2B3C4");
            bag.SetProperty(new AttributeTag(1001), 23.46);
            // The u suffix makes the value a uint, so its Property type is UInt32 and a plain
            // model gives DefaultUnsignedIntegerRow. Without the suffix it would be Int32 and get
            // DefaultIntegerRow.
            bag.SetProperty(new AttributeTag(1002), 67108864u);
            bag.SetProperty(new AttributeTag(1003), 1u);
            bag.SetProperty(new AttributeTag(1005), 1000.0);
            bag.SetProperty(new AttributeTag(1006), 250000.0);
            bag.SetProperty(new AttributeTag(1010), 2u);
            // Adding an index shifts it above the low 24 bits: new AttributeTag(1011) + 1 has the
            // number 1011 + 16777216 = 16778227, and its BaseTag is 1011 again.
            bag.SetProperty(new AttributeTag(1011) + 0, "ai0");
            bag.SetProperty(new AttributeTag(1011) + 1, "ai1");
            bag.SetProperty(new AttributeTag(1012) + 0, 10.0);
            bag.SetProperty(new AttributeTag(1012) + 1, 5.0);

            // Each load is started, and Wait blocks this thread until its callback reports a
            // result. The loads therefore finish one after another, all before Bind.
            Console.WriteLine("Bindings: " + Wait(done => manager.BeginLoadBindings((result, state) => done(result), null)));
            Console.WriteLine("Shared templates: " + Wait(done => manager.BeginLoadSharedTemplates((result, state) => done(result), null)));
            bool changed;
            // The changed flag that Bind returns is not used here.
            Console.WriteLine("Bound: " + manager.Bind(bag, out changed));

            ItemDefinition definition = null;
            // The callback stores the loaded definition before signalling, so it is set once Wait
            // returns.
            Console.WriteLine("Definition: " + Wait(done => manager.BeginLoadItemDefinition(bag, (result, loaded, state) => { definition = loaded; done(result); }, null)));

            using (var groupManager = new SysApiPropertyGroupManager(bag))
            {
                // ToList makes each view model once. A bare Select would build new ones on every
                // enumeration, so the second refresh and print would see fresh objects and the
                // first ones would never be disposed.
                var groups = definition.PropertyGroups.Select(group => new GroupViewModel(bag, group, groupManager, null)).ToList();
                var commands = definition.TopLevelCommands.Select(command => new CommandModel(command)).ToList();
                var rules = new RulesEngine(definition.Rules);
                rules.RefreshRules(groups, commands, bag);
                Print(groups, commands, bag);

                Console.WriteLine();
                Console.WriteLine("Acquisition mode set to 2 (Triggered)");
                // The tag is already in the bag, so SetProperty raises PropertyChanged rather than
                // PropertyAdded. The rules are then refreshed by hand before printing again.
                bag.SetProperty(new AttributeTag(1003), 2u);
                rules.RefreshRules(groups, commands, bag);
                Print(groups, commands, bag);

                // The groups are disposed inside the using block, before the group manager they
                // were handed is disposed.
                groups.ForEach(group => group.Dispose());
            }

            Console.WriteLine();
            Console.WriteLine("Device image: " + MediaManager.GetDeviceImageId(bag));
        }

        private static XmlLoadResult Wait(Action<Action<XmlLoadResult>> begin)
        {
            // The result stays RequestFailed only if the callback never assigns one.
            var result = XmlLoadResult.RequestFailed;
            using (var finished = new ManualResetEvent(false))
            {
                begin(loadResult => { result = loadResult; finished.Set(); });
                // A ManualResetEvent stays signalled, so a callback that runs inside begin, before
                // this wait starts, still releases it. WaitOne has no timeout.
                finished.WaitOne();
            }

            return result;
        }

        private static void Print(List<GroupViewModel> groups, List<CommandModel> commands, PropertyBag bag)
        {
            foreach (var group in groups)
            {
                Console.WriteLine("== " + group.Caption);
                foreach (var subgroup in group.Subgroups)
                {
                    foreach (var property in subgroup.Properties.OfType<PropertyViewModel>())
                    {
                        PrintProperty(property);
                    }

                    var columns = subgroup.Properties.OfType<PropertyArrayViewModel>().ToList();
                    if (columns.Count > 0)
                    {
                        // The table header takes its ID from the first column. The captions are
                        // joined in the order the columns appear.
                        Console.WriteLine("  Table " + columns[0].TableID + ": " + string.Join(" | ", columns.Select(column => column.Caption)));
                        // The number of rows is the longest column's model count; for two columns
                        // with 2 models each, rows 0 and 1 are printed.
                        for (int row = 0; row < columns.Max(column => column.Models.Count); row++)
                        {
                            Console.WriteLine("    " + string.Join(" | ", columns.Select(column => ShownValue((SingleValuePropertyModel)column.Models[row]))));
                        }
                    }
                }

                foreach (var message in group.Messages.Where(message => message.IsVisible))
                {
                    Console.WriteLine("  Message (" + message.Severity + "): " + message.Message);
                }

                group.Commands.ForEach(command => PrintCommand(command, bag));
            }

            Console.WriteLine("== Commands");
            commands.ForEach(command => PrintCommand(command, bag));
        }

        private static void PrintProperty(PropertyViewModel property)
        {
            // The cast runs before the HasContent check, so it applies to hidden rows too.
            var model = (SingleValuePropertyModel)property.Model;
            if (!property.HasContent)
            {
                Console.WriteLine("  " + property.Caption + ": (not shown)");
                return;
            }

            Console.WriteLine("  " + property.Caption + ": " + ShownValue(model) + " [" + model.Template + (model.IsWritable ? ", writable" : string.Empty) + "]");
            var choice = model as ChoicePropertyModel;
            if (choice != null)
            {
                // Each option's caption is the mapped caption or else its value. SelectedOption is
                // null while a placeholder overrides the value or the value is null, and an
                // unmatched value shows InvalidOptionString.
                Console.WriteLine("    choices: " + string.Join(", ", choice.ChoiceOptions.Select(option => option.Value + "=" + option.Caption)) +
                    "; selected: " + (choice.SelectedOption == null ? "none" : choice.SelectedOption.Caption));
            }
        }

        private static string ShownValue(SingleValuePropertyModel model)
        {
            // A missing or undefined value falls back to the placeholder. When both are null,
            // Convert.ToString gives an empty string.
            return Convert.ToString(model.Value ?? model.PlaceHolderText);
        }

        private static void PrintCommand(CommandModel command, PropertyBag bag)
        {
            string line = "  " + command.Caption + " (visible: " + command.IsVisible + ", enabled: " + command.IsEnabled + ")";
            try
            {
                // An action that is neither kind, or null, adds nothing past the visible and
                // enabled state.
                var browse = command.Action as BrowseAction;
                var launch = command.Action as LaunchAction;
                if (browse != null)
                {
                    line += " browse " + browse.GetUrl(bag);
                }
                else if (launch != null)
                {
                    line += " launch " + (launch.Path ?? "(no path)") + ", valid: " + launch.IsValid;
                    line += ", arguments: " + launch.GetArguments(bag);
                }
            }
            catch (Exception e)
            {
                // Only the first line of the exception message is kept, so each command stays on
                // one output line.
                line += ", error: " + e.Message.Split('\n')[0];
            }

            Console.WriteLine(line);
        }
    }
}
