using System;
using System.Collections.Generic;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// C# data structure that represents a UI definition for a particular device family
    /// </summary>
    public class ItemDefinition : DefinitionBase
    {
        /// <summary>
        /// The collection of visibility rules to apply when evaluating a property bag
        /// </summary>
        public List<Rule> Rules { get; internal set; }
        
        /// <summary>
        /// Retains the original tags for delayed properties
        /// </summary>
        public List<AttributeTag> DelayedRulesTags { get; internal set; }

        /// <summary>
        /// The collection of property groups (sets of controls/contents to group together in UI)
        /// </summary>
        public List<GroupDefinition> PropertyGroups { get; set; }
        
        /// <summary>
        /// Collection of commands defined at the item level (applies no matter what group is selected)
        /// </summary>
        public List<CommandDefinition> TopLevelCommands { get; set; }

        /// <summary>
        /// Property enumerator that provides all properties, whether delayed, grouped, or advanced
        /// </summary>
        public IEnumerable<PropertyDefinition> AllProperties
        {
            get
            {
                foreach (GroupDefinition grp in PropertyGroups)
                {
                    foreach (ContentDefinition content in grp.Contents)
                    {
                        PropertyDefinition property = content as PropertyDefinition;
                        if (property != null)
                        {
                            yield return property;
                        }
                        else
                        {
                            TableDefinition table = content as TableDefinition;
                            if (table != null)
                            {
                                foreach (PropertyDefinition tableProp in table.Properties)
                                {
                                    yield return tableProp;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Merges 1 or more item UIs into a combined list
        /// </summary>
        /// <param name="itemsToMerge">Items to merge</param>
        /// <param name="bag">Property bag to query for info when merging</param>
        /// <returns>A merged UI</returns>
        public static ItemDefinition CreateMerged(IEnumerable<ItemDefinition> itemsToMerge, PropertyBag bag)
        {
            var merged = new ItemDefinition()
                             {
                                 Rules = new List<Rule>(),
                                 DelayedRulesTags = new List<AttributeTag>(),
                                 PropertyGroups = new List<GroupDefinition>(),
                                 TopLevelCommands = new List<CommandDefinition>()
                             };

            var groupsByID = new Dictionary<string, List<GroupDefinition>>();
            var topLevelCommandsByID = new Dictionary<string,CommandDefinition>();
            var originalCommandOrder = new Dictionary<CommandDefinition, int>(); //Used to break ties when sorting commands by order

            //Load the data from each item, merging when necessary
            foreach (ItemDefinition item in itemsToMerge)
            {
                //Put all the groups in a list for their ID, but don't merge them yet
                foreach (GroupDefinition group in item.PropertyGroups)
                {
                    if (!groupsByID.ContainsKey(group.ID))
                        groupsByID[group.ID] = new List<GroupDefinition>();
                    groupsByID[group.ID].Add(group);
                }
                //Only the heaviest item CommandDefinition for each ID gets saved
                int indexOrdinal = 0;
                foreach (CommandDefinition c in item.TopLevelCommands)
                {
                    originalCommandOrder[c] = indexOrdinal++; //Record the order of this item
                    string id = c.ID;
                    if (string.IsNullOrEmpty(id))
                    {
                        merged.TopLevelCommands.Add(c);
                    }
                    else
                    {
                        CommandDefinition oldCommand;
                        if (!topLevelCommandsByID.TryGetValue(id, out oldCommand) || c.CompareWeightTo(oldCommand, bag) > 0)
                        {
                            topLevelCommandsByID[id] = c;
                        }
                    }
                }
                //Transfer the remaining items
                merged.Rules.AddRange(item.Rules);
                merged.DelayedRulesTags.AddRange(item.DelayedRulesTags);
            }

            var originalGroupOrder = new Dictionary<GroupDefinition, int>();
            //Merge the groups, preserving the order in which any IDs are found (there may be duplicates)
            int nextGroupOrderIndex = 0;
            foreach (KeyValuePair<string,List<GroupDefinition>> pair in groupsByID)
            {
                string id = pair.Key;
                List<GroupDefinition> groups = pair.Value;
                //A group with no ID shouldn't be merged at all, they are usually places for commands to reside, ex: color scale generators group
                //This allows the groups to still be loaded independently since merging may cause commands to fail to get registered in certain situations
                if (string.IsNullOrEmpty(id))
                {
                    foreach (GroupDefinition group in groups)
                    {
                        originalGroupOrder[group] = nextGroupOrderIndex++;
                        merged.PropertyGroups.Add(group);
                    }
                }
                else
                {
                    GroupDefinition merge = MergeGroups(id, groups, bag);
                    originalGroupOrder[merge] = nextGroupOrderIndex++;
                    merged.PropertyGroups.Add(merge);
                }
            }
            merged.TopLevelCommands.AddRange(topLevelCommandsByID.Values);

            //Sort the merged data
            merged.TopLevelCommands.Sort((c1, c2) => Compare(c1, c2, bag, originalCommandOrder));
            merged.PropertyGroups.Sort((g1,g2) => Compare(g1,g2,bag, originalGroupOrder));
            return merged;
        }

        private static GroupDefinition MergeGroups(string commonID, ICollection<GroupDefinition> groupsToMerge, PropertyBag bag)
        {
            var merged = new GroupDefinition
                             {
                                 ID = commonID,
                                 Weight = int.MinValue,
                                 Order = int.MaxValue,
                                 Contents = new List<ContentDefinition>(),
                                 Commands = new List<CommandDefinition>(), 
                                 Messages = new List<MessageDefinition>()
                             };

            var contentsByID = new Dictionary<string, ContentDefinition>();
            var commandsByID = new Dictionary<string, CommandDefinition>();
            var originalContentOrder = new Dictionary<ContentDefinition, int>();
            var originalCommandOrder = new Dictionary<CommandDefinition, int>();
            var originalMessageOrder = new Dictionary<MessageDefinition, int>();

            //Merge everything in the group list
            int nextContentOrderIndex = 0, nextCommandOrderIndex = 0, nextMessageOrderIndex = 0;
            foreach (GroupDefinition grp in groupsToMerge)
            {
                //Only merge the group level attributes if this group is heavier than the previous
                if (grp.CompareWeightTo(merged, bag) > 0)
                {
                    merged.Weight = grp.Weight;
                    merged.Order = grp.Order;
                    merged.SysExpert = grp.SysExpert;
                    merged.Caption = grp.Caption;
                }

                //Only the heaviest content element for each ID is retained
                foreach (ContentDefinition content in grp.Contents)
                {
                    originalContentOrder[content] = nextContentOrderIndex++; //Record the order of this item
                    string id = content.PrefixedID;
                    if (string.IsNullOrEmpty(id))
                    {
                        merged.Contents.Add(content);
                    }
                    else
                    {
                        ContentDefinition oldContent;
                        if (contentsByID.TryGetValue(id, out oldContent))
                        {
                            ContentDefinition merge = oldContent.CreateMerged(content, bag);
                            contentsByID[id] = merge;
                            if (content.CompareWeightTo(oldContent, bag) > 0)
                                originalContentOrder[merge] = originalContentOrder[content];
                            else
                                originalContentOrder[merge] = originalContentOrder[oldContent];
                        }
                        else
                        {
                            contentsByID[id] = content;
                        }
                    }
                }

                //Only the heaviest CommandDefinition for each ID gets saved
                foreach (CommandDefinition c in grp.Commands)
                {
                    originalCommandOrder[c] = nextCommandOrderIndex++; //Record the order of this item
                    string id = c.ID;
                    if (string.IsNullOrEmpty(c.ID))
                    {
                        merged.Commands.Add(c);
                    }
                    else
                    {
                        CommandDefinition oldCommand;
                        if (!commandsByID.TryGetValue(id, out oldCommand) || c.CompareWeightTo(oldCommand, bag) > 0)
                        {
                            commandsByID[id] = c;
                        }
                    }
                }

                //Messages are not merged, duplicates are kept
                foreach (MessageDefinition message in grp.Messages)
                {
                    originalMessageOrder[message] = nextMessageOrderIndex++; //Record the order of this item
                    merged.Messages.Add(message);
                }
            }

            //Add the merged items to the list
            merged.Contents.AddRange(contentsByID.Values);
            merged.Commands.AddRange(commandsByID.Values);
            
            //Sort the merged list
            merged.Contents.Sort((p1, p2) => Compare(p1, p2, bag, originalContentOrder));
            merged.Commands.Sort((c1,c2) => Compare(c1, c2, bag, originalCommandOrder));
            merged.Messages.Sort((m1, m2) => Compare(m1, m2, bag, originalMessageOrder));
            return merged;
        }

        /// <summary>
        /// Sorts the command with the given ID ahead of the other command
        /// </summary>
        private static int CompareAgainstID(CommandDefinition c1, CommandDefinition c2, string id)
        {
            if (c1.ID == id) return -1;
            if(c2.ID == id) return 1;
            return 0;
        }

        private static int Compare<D>(D d1, D d2, PropertyBag bag, Dictionary<D, int> originalOrder) where D : DefinitionBase
        {
            if (d1 == d2) return 0;

            CommandDefinition c1 = d1 as CommandDefinition, c2 = d2 as CommandDefinition;
            int diff = 0;
            if (c1 != null && c2 != null)
            {
                diff = CompareAgainstID(c1, c2, ItemXmlConstants.DiagnosticResetCommandID);
                if (diff != 0) return diff; //if a reset command, it always comes first
                diff = CompareAgainstID(c1, c2, ItemXmlConstants.DiagnosticSelfTestCommandID);
                if (diff != 0) return diff; //if a self test command, it comes next
            }

            diff = d1.Order - d2.Order;
            if (diff == 0)
            {
                diff = -d1.CompareWeightTo(d2, bag); //swap comparison when weight is involved so greater weight comes first
                if (diff == 0)
                {
                    diff = originalOrder[d1] - originalOrder[d2];
                }
            }
            return diff;
        }
    }
}
