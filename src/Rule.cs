using System.Collections.Generic;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /* --- "rule" element --------------------------------------------------

      A Rule, a member of a VisibilityUnionDefinition's Rules collection and an 
      element child of a VisibilityUnionDefinition, is an element with a possible 
      group child, or an UnavailableRule element which doesn't have a group 
      child. It can be evaluated to find if it's true or false.

      --- rule element example ---

        - unavailable rule

        <rule>
          <unavailable />
        </rule>

        - a rule with one group child

        <rule>
          <group boolean="and">
            <readOnly value="trueattr" />
            <expert value="falseattr" />
          </group>
        </rule>

        - a rule with multiple group children

        <rule>
          <group boolean="and">
            <readOnly value="nonserialattr" />
            <expert value="falseattr" />
          </group>
          <group boolean="and">
            <serialReadOnly value="serialattr" />
            <expert value="falseattr" />
          </group>
        </rule>

      --- see RuleParser.cs for more information -------------------------- */

    /// <summary>
    /// A single rule for a VisibilityUnion.  Rules map directly
    /// to rule elements in a .uixml document.
    /// </summary> 
    public class Rule
    {
        /// <summary>
        /// Creates a new Rule.
        /// </summary>
        public Rule()
        {
            Cases = new List<Case>();
        }

        /// <summary>
        /// Cases defined for the <see cref="Rule"/>.
        /// </summary>
        public List<Case> Cases { get; internal set; }

        /// <summary>
        /// Evaluates the <see cref="Rule"/>'s <see cref="Case"/>s with the given
        /// attributes and returns true if one of them returned true, false otherwise.
        /// </summary>
        internal bool Evaluate(PropertyBag bag, Dictionary<string, ChangeInfo> modifiedElements)
        {
            foreach (var cond in Cases)
            {
                if (cond.Evaluate(bag, modifiedElements) == true)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
