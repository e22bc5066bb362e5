/*
 * Builds the view model for one group definition: message models whose visibility is relayed as
 * HasMessages, command models, and a list of subgroups holding property rows and table columns in
 * definition order. Consecutive plain properties share a subgroup. Each table with a count
 * attribute gets its own subgroup of per-column array view models and forces later properties into
 * a fresh one. HasContent is true whenever commands exist; otherwise it follows the subgroups,
 * whose HasContentChanged events are relayed as PropertyChanged. Dispose detaches from and
 * disposes the subgroups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// Used in the property viewmodel that has a group of properties associated with it
    /// </summary>
    public class GroupViewModel : IDisposable, INotifyPropertyChanged
    {
        private List<SubgroupViewModel> _subGroups;
        private GroupDefinition _groupDefinition;

        /// <summary>
        /// Creates a new subgroup.
        /// </summary>
        /// <param name="bag">Bag containing property values.</param>
        /// <param name="groupDefinition">Definition containing property values.</param>
        /// <param name="manager">Used to handle multiple events more efficiently.</param>
        /// <param name="customModelFactory">Callback to be notified when creating models that can handle properties the framework cannot.</param>
        public GroupViewModel(PropertyBag bag, GroupDefinition groupDefinition, SysApiPropertyGroupManager manager, CustomPropertyModelFactory customModelFactory)
        {
            _groupDefinition = groupDefinition;
            Messages = new List<MessageModel>();
            
            foreach (var messageDefinition in _groupDefinition.Messages)
            {
                var model = new MessageModel(messageDefinition);

                // Each message is watched so that a change in its visibility can be re-announced
                // as HasMessages.
                model.PropertyChanged += new PropertyChangedEventHandler(Message_PropertyChanged);

                Messages.Add(model);
            }

            // Commands must be filled before any subgroup is added, because AddSubgroup checks
            // Commands.Count to decide whether to listen for content changes.
            Commands = new List<CommandModel>();
            foreach (var commandDefinition in _groupDefinition.Commands)
                Commands.Add(new CommandModel(commandDefinition));

            _subGroups = new List<SubgroupViewModel>();

            // Current subgroup for plain properties; null means the next property starts a new
            // one.
            SubgroupViewModel lastSubGroup = null;

            foreach (var contentDefinition in _groupDefinition.Contents)
            {
                if (contentDefinition is PropertyDefinition)
                {
                    // Check if we need to create a group in which to put our PropertyViewModel
                    if (lastSubGroup == null)
                        lastSubGroup = AddSubgroup();

                    // Create a model only if something tags contentDefinition as a PropertyDefinition
                    var propertyDefinition = (PropertyDefinition)contentDefinition;
                    // Each plain property gets a single-model view model, with the custom factory
                    // available for properties the framework cannot build itself.
                    var viewModel = new PropertyViewModel(bag, propertyDefinition, manager, customModelFactory);
                    lastSubGroup.AddPropertyViewModel(viewModel);
                }
                else if (contentDefinition is TableDefinition)
                {
                    // Tables are always in their own group
                    // First, create a new subgroup for other content to go into
                    var preTableSubgroup = AddSubgroup();

                    // Second, create the table content
                    var tableDef = (TableDefinition)contentDefinition;

                    // The count attribute sizes the table. With AttributeTag.None no columns are
                    // built and the new subgroup stays empty. Because lastSubGroup is then not
                    // reset, following properties keep going into the subgroup that preceded the
                    // table.
                    var countTag = tableDef.Count;

                    if (countTag != AttributeTag.None)
                    {
                        foreach (var propertyDefinition in tableDef.Properties)
                        {
                            // One array view model per column; the custom factory is not passed,
                            // so table cells always use the built-in model choice.
                            var viewModel = new PropertyArrayViewModel(bag, propertyDefinition, manager, countTag, tableDef.ID);
                            preTableSubgroup.AddPropertyViewModel(viewModel);
                        }

                        // Since tables are ar own group, null out lastSubGroup
                        lastSubGroup = null;
                    }
                }
            }
        }

        /// <summary>
        /// Creates an empty subgroup and appends it, so subgroup order matches the order in which
        /// content appears in the definition.
        /// </summary>
        private SubgroupViewModel AddSubgroup()
        {
            var subgroup = new SubgroupViewModel();
            _subGroups.Add(subgroup);

            // Only listen for changes to our subgroups if there are no commands effecting our HasContent property, which will always be true
            if (Commands.Count == 0)
                subgroup.HasContentChanged += Subgroup_HasContentChanged;

            return subgroup;
        }

        public void Dispose()
        {
            // Detaching a handler that was never attached, as happens when commands exist, has no
            // effect on a .NET event.
            foreach (var subgroup in _subGroups)
            {
                subgroup.HasContentChanged -= Subgroup_HasContentChanged;
                subgroup.Dispose();
            }
        }
        
        public string Caption { get { return _groupDefinition.Caption; } }

        /// <summary>
        /// floating command message bar container
        /// </summary>
        public List<CommandModel> Commands { get; private set; }

        /// <summary>
        /// View model of a group's subgroup collection.
        /// </summary>
        public IEnumerable<SubgroupViewModel> Subgroups { get { return _subGroups; } }

        /// <summary>
        /// List of message models that a group has associated with it
        /// </summary>
        public List<MessageModel> Messages { get; private set; }

        /// <summary>
        /// Whether or not any of the messages in the list are visible
        /// </summary>
        public bool HasMessages
        {
            get 
            {
                // True as soon as one message is visible; an empty list gives false.
                foreach (var message in Messages)
                    if (message.IsVisible) return true;

                return false;     
            }
        }

        /// <summary>
        /// Determines whether any subgroup contains content.
        /// </summary>
        public bool HasContent
        {
            get
            {
                // Any command makes the group worth showing even when every subgroup is empty,
                // which is why subgroup events are not tracked in that case.
                if (Commands.Count > 0)
                    return true;

                foreach (var subgroup in Subgroups)
                    if (subgroup.HasContent)
                        return true;

                return false;
            }
        }


        /// <summary>
        /// Contains: the group ID
        /// </summary>
        public string GroupID { get { return _groupDefinition.ID; } }

        private void Message_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only visibility affects HasMessages; text and severity changes are not relayed.
            if (e.PropertyName == "IsVisible")
                OnPropertyChanged("HasMessages");
        }

        private void Subgroup_HasContentChanged(object sender, EventArgs e)
        {
            // The subgroup that changed is not inspected; listeners re-read HasContent to get the
            // new value.
            OnPropertyChanged("HasContent");
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies clients that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property that changed.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // There is no need to carry out work until the last member of the event handler list is removed. 
            //
            // If PropertyChanged comes back as null then there are no listeners (clients) and therefore no
            // work is carried out. 
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
