/*
 * Applies rule results to a device's grouped view models. RefreshRules first runs every rule
 * against a property bag and collects the IDs of elements whose overrides changed. It then walks
 * groups, subgroups, properties, messages and commands, plus any top-level commands. For each
 * element it builds a long ID in the same format and, when that ID is in the changed set, copies
 * the cached ChangeInfo onto the view model. The cache dictionary persists across refreshes, which
 * is how overrides from the previous refresh are found and cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// Class updateable by rules sets. Applicable to Groups, Properties, Messages and Commands
    /// </summary>
    public class RulesEngine
    {
        /// <summary>
        /// Starts with an empty rule list, so a refresh only clears earlier overrides.
        /// </summary>
        public RulesEngine()
        {
            Rules = new List<Rule>();
            _cachedElements = new Dictionary<string, ChangeInfo>();
        }
        /// <summary>
        /// The list is stored as given, not copied. A null list is allowed: EvaluateRulesForBag
        /// skips rule evaluation when Rules is null.
        /// </summary>
        public RulesEngine(List<Rule> rules)
        {
            Rules = rules;
            _cachedElements = new Dictionary<string, ChangeInfo>();
        }

        /// The rule set used by properties to determine it's value and state
        public List<Rule> Rules { get; private set; }

        /// <summary>
        /// Rules bundled by Items.  Groups contain the propeties, messages, and commands.
        /// Ruleset applies to entire bundle - if a single property is changed for a specified 
        /// group on a specified item, then all other updated values also get updated.
        /// </summary>
        public void RefreshRules(List<GroupViewModel> groups, List<CommandModel> topLevelCommands, PropertyBag bag)
        {
            // Evaluation must come first because the returned set decides which elements below get
            // touched at all.
            var changedProperties = EvaluateRulesForBag(bag);
            // With null groups, only the top-level commands are refreshed.
            if(groups != null)
            {
                foreach (GroupViewModel group in groups)
                {
                    foreach (SubgroupViewModel subgroup in group.Subgroups)
                    {
                        foreach (PropertyViewModelBase modelBase in subgroup.Properties)
                        {
                            PropertyDefinition propertyDefinition = modelBase.PropertyDefinition;
                            PropertyArrayViewModel propertyArrayViewModel = modelBase as PropertyArrayViewModel;

                            // Property keys look like "p:Item.Group.ID", or
                            // "p:Item.Group.Table.ID" for array tables. For example, item "Dev1",
                            // group "General" and property "Serial" give "p:Dev1.General.Serial".
                            // The key must match the cache key exactly or the property is never
                            // updated.
                            string longID = "p:" + propertyDefinition.ItemID +
                                    "." + group.GroupID + ".";
                            if (propertyArrayViewModel != null)
                            {
                                longID += propertyArrayViewModel.TableID + ".";
                            }
                            longID += propertyDefinition.ID;

                            // Elements not in the changed set keep whatever values they already
                            // have.
                            if (changedProperties.Contains(longID))
                            {
                              SetPropertyValues(longID, modelBase);
                            }
                        }
                    }
                    foreach (MessageModel message in group.Messages)
                    {
                        MessageDefinition definition = message.MessageDefinition;
                        // Message keys have no table segment: "m:Item.Group.ID".
                        string longID = "m:" + definition.ItemID +
                                "." + group.GroupID +
                                "." + definition.ID;
                        if (changedProperties.Contains(longID))
                        {
                            SetMessageValues(longID, message);
                        }
                    }
                    foreach (CommandModel command in group.Commands)
                    {
                        CommandDefinition definition = command.CommandDefinition;
                        // Group commands include the group ID, for example "c:Dev1.General.Reset".
                        string longID = "c:" + definition.ItemID +
                                   "." + group.GroupID +
                                   "." + definition.ID;
                        if (changedProperties.Contains(longID))
                        {
                            SetCommandValues(longID, command);
                        }
                    }
                }
            }
            if(topLevelCommands != null)
            {
                foreach (CommandModel command in topLevelCommands)
                {
                    CommandDefinition definition = command.CommandDefinition;
                    // Top-level commands have no group segment, for example "c:Dev1.Reset".
                    string longID = "c:" + definition.ItemID + "." + definition.ID;
                    if (changedProperties.Contains(longID))
                    {
                        SetCommandValues(longID, command);
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates the rules against the bag and returns the IDs of the elements whose overrides changed.
        /// </summary>
        private HashSet<string> EvaluateRulesForBag(PropertyBag bag)
        {
            HashSet<string> changedProperties = new HashSet<string>();

            // Clear the overrides from the last update.
            // Any rule overrides that reside on an element which has no upcoming rule
            // are added to the list of changed properties
            foreach (KeyValuePair<string, ChangeInfo> changeItem in _cachedElements)
            {
                // Entries that had no overrides are neither reported nor modified in this pass.
                if (changeItem.Value.Overrides.Count > 0)
                {
                    changedProperties.Add(changeItem.Key);
                    changeItem.Value.Overrides.Clear();
                }
            }
            
            if (Rules != null)
            {
                foreach (Rule rule in Rules)
                {
                    // Every rule receives the same cache dictionary, in list order.
                    rule.Evaluate(bag, _cachedElements);
                }
            }

            // Check for new rule overrides
            foreach (KeyValuePair<string, ChangeInfo> changeItem in _cachedElements)
            {
                // An element overridden both last time and now is added in both passes; the
                // HashSet keeps it once.
                if (changeItem.Value.Overrides.Count > 0)
                {
                    changedProperties.Add(changeItem.Key); 
                }
            }

            // Only keys are returned; the Set*Values methods read the ChangeInfo values back from
            // the cache.
            return changedProperties;
        }

        private void SetPropertyValues(string longID, PropertyViewModelBase property)
        {
            ChangeInfo changeInfo;

            // An ID with no cache entry leaves the view model unchanged.
            if (_cachedElements.TryGetValue(longID, out changeInfo))
            {
                PropertyChangeInfo propertyChangeInfo = changeInfo as PropertyChangeInfo;
                // A cache entry of another ChangeInfo kind under this key is skipped silently.
                if (propertyChangeInfo == null)
                    return;

                // A plain property yields one model and an array yields each of its models. Any
                // other view model type yields none, so nothing, not even Caption, is applied.
                foreach (var model in ModelsFromViewModel(property))
                {
                    // Runs once per model, always with the same property definition.
                    propertyChangeInfo.SaveDefaultsIfNeeded(property.PropertyDefinition);

                    // Caption goes on the view model, while writability goes on each underlying
                    // model.
                    property.Caption = propertyChangeInfo.Caption;
                    model.IsWritable = propertyChangeInfo.IsWritable;

                    //Override the PropertyModel's ShouldDisplay property as determined by the PropertyChangeInfo's Visibility
                    //Also, update the property model's placeholder text with information from the PropertyChangeInfo - the
                    //textbox doesn't allow for temporary modification of property values
                    string strPlaceholderText;
                    PropertyVisibility visibility = propertyChangeInfo.GetVisibility(property, out strPlaceholderText);
                    // Only Hidden hides a model; Visible and AlwaysVisible both display it.
                    model.ShouldDisplay = (visibility != PropertyVisibility.Hidden);
                    var singleValuePropertyModel = model as SingleValuePropertyModel;
                    if (singleValuePropertyModel != null)
                    {
                        // Only single-value models take placeholder text; other models ignore it.
                        singleValuePropertyModel.PlaceHolderText = strPlaceholderText;
                    }
                }
            }
        }

        /// <summary>
        /// Lazy iterator over the models behind a view model.
        /// </summary>
        private IEnumerable<NationalInstruments.Internal.MAX.ObjectModel.SimplePropertyModel> ModelsFromViewModel(PropertyViewModelBase model)
        {
            PropertyViewModel notArray = model as PropertyViewModel;
            PropertyArrayViewModel arrayViewModel = model as PropertyArrayViewModel;
            if (notArray != null)
            {
                yield return notArray.Model;
            }
            else if (arrayViewModel != null)
            {
                foreach (var item in arrayViewModel.Models)
                {
                    yield return item;
                }
            }
        }

        private void SetMessageValues(string longID, MessageModel message)
        {
            ChangeInfo changeInfo;

            if (_cachedElements.TryGetValue(longID, out changeInfo))
            {
                MessageChangeInfo messageChangeInfo = changeInfo as MessageChangeInfo;
                if (messageChangeInfo == null)
                    return;

                // Defaults are saved before the override values are read, in the same order as for
                // properties.
                messageChangeInfo.SaveDefaultsIfNeeded(message.MessageDefinition);

                message.IsVisible = messageChangeInfo.IsVisible;
                message.Severity = messageChangeInfo.Severity;
                message.Message = messageChangeInfo.Message;
            }
        }

        private void SetCommandValues(string longID, CommandModel command)
        {
            ChangeInfo changeInfo;

            if (_cachedElements.TryGetValue(longID, out changeInfo))
            {
                CommandChangeInfo commandChangeInfo = changeInfo as CommandChangeInfo;
                if (commandChangeInfo == null)
                    return;

                // Same order as messages: save defaults first, then copy visibility and enabled
                // state.
                commandChangeInfo.SaveDefaultsIfNeeded(command.CommandDefinition);

                command.IsVisible = commandChangeInfo.IsVisible;
                command.IsEnabled = commandChangeInfo.IsEnabled;
            }
        }
        /// <summary>
        /// Keyed by the long IDs built in RefreshRules. It lives as long as the engine, so state
        /// carries from one refresh to the next.
        /// </summary>
        private Dictionary<string, ChangeInfo> _cachedElements;
    }
}
