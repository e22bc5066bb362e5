/*
 * Records one element's override values and merges them into the running dictionary of modified
 * elements that Case.Evaluate passes along.
 */
using System;
using System.Collections.Generic;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// A Case is an individual change that should occur based on the condition.
    /// </summary>
    public class CaseAction
    {
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public CaseAction()
        {
            Changes = new Dictionary<ChangeType, String>();
        }

        /// <summary>
        /// The ID of the Element that should be changed if this rule is applied.
        /// </summary>
        public string ID { get; internal set; }

        /// <summary>
        /// A dictionary of changes that should be applied to the defntion when this case is applied.
        /// </summary>
        public Dictionary<ChangeType, string> Changes { get; internal set; }

        /// <summary>
        /// Merges this CaseAction into an Dictionary that's keeping track of which elements
        /// have been modified.
        /// </summary>
        /// <param name="modifiedElements">The current dictionary of elements that need to be updated.</param>
        internal void AddAction(Dictionary<string, ChangeInfo> modifiedElements)
        {
            // The ID prefix decides which kind of record is created: "p:" for a property, "c:" for
            // a command, "m:" for a message. An ID with any other prefix is dropped with no
            // effect, and a null ID makes the dictionary lookup throw.
            if (!modifiedElements.ContainsKey(ID))
            {
                if (ID.StartsWith("p:"))
                {
                    modifiedElements[ID] = new PropertyChangeInfo();
                }
                else if (ID.StartsWith("c:"))
                {
                    modifiedElements[ID] = new CommandChangeInfo();
                }
                else if (ID.StartsWith("m:"))
                {
                    modifiedElements[ID] = new MessageChangeInfo();
                }
                else
                {
                    // Invalid element type.
                    return;
                }
            }

            // A new record has an empty Overrides dictionary, so the first action for an element
            // copies its Changes into a new dictionary instead of sharing it; later actions
            // overwrite key by key. Example: an existing {Visible: false} merged with {Visible:
            // true, IsEnabled: false} becomes {Visible: true, IsEnabled: false}.
            if (modifiedElements[ID].Overrides == null || modifiedElements[ID].Overrides.Count == 0)
            {
                // If we have not been overridden yet, we can just replace the dictionary.
                modifiedElements[ID].Overrides = new Dictionary<ChangeType, string>(Changes);
            }
            else
            {
                // Otherwise, we merge the dictionaries.
                foreach (KeyValuePair<ChangeType, String> change in Changes)
                {
                    modifiedElements[ID].Overrides[change.Key] = change.Value;
                }
            }
        }
    }
}
