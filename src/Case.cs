/*
 * Represents one branch of a display rule. When its condition holds, it records its element
 * changes and then lets nested rules add theirs, all into one dictionary keyed by element ID that
 * the caller shares across evaluations.
 */
using System.Collections.Generic;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// A case defines a block of elements that should be shown when a property has a specific value.
    /// If the case value is not met, then the case will be invisible.  Only 1 case may be true to
    /// indicate visible.
    /// </summary>
    public class Case
    {

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public Case()
        {
            Actions = new List<CaseAction>();
            SubRules = new List<Rule>();
        }

        /// <summary>
        /// The Logic expression to determine if this case is valid.
        /// </summary>
        public LogicElement Condition { get; internal set; }

        /// <summary>
        /// The Actions to do when this rule is fired.
        /// </summary>
        public List<CaseAction> Actions { get; internal set; }

        /// <summary>
        /// Any sub rules that the condition might have to fire if true.
        /// </summary>
        public List<Rule> SubRules { get; internal set; }

        /// <summary>
        /// Evaluates the case condition on a property bag.
        /// </summary>
        /// <param name="bag">The Property Bag being acted on.</param>
        /// <param name="modifiedElements">
        /// The dictionary of elements that are our of the standard view.
        /// </param>
        /// <returns>If the case evaluated to true</returns>
        internal bool Evaluate(PropertyBag bag, Dictionary<string, ChangeInfo> modifiedElements)
        {
            // A null Condition always matches. Actions are merged before sub-rules run, so a
            // sub-rule that changes the same element and change type overrides this case's value.
            if (Condition == null || Condition.Evaluate(bag))
            {
                // We're valid, push all the actions into our list of actions.
                foreach (CaseAction action in Actions)
                {
                    action.AddAction(modifiedElements);
                }

                // Let all our subrules handle the condition.
                foreach (Rule subRule in SubRules)
                {
                    // Sub-rule results are ignored; only this case's own condition decides the
                    // return value.
                    subRule.Evaluate(bag, modifiedElements);
                }

                return true;
            }

            // When the condition is false, nothing is written to modifiedElements.
            return false;
        }
    }
}
