using System;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Logic element. Performs the evaluation of an expression which
    /// may be satisfied by a particular bag.
    /// </summary>
    public abstract class LogicElement
    {
        /// <summary>
        /// Evaluates whether or not the given bag satisfies this logical expression
        /// </summary>
        /// <param name="bag">Bag to evaluate</param>
        /// <returns>Whether or not the bag satisfies the query/expression</returns>
        public virtual bool Evaluate(PropertyBag bag)
        {
            if (bag == null)
            {
                throw new ArgumentNullException("bag");
            }
            return EvaluateForProperty(bag, default(AttributeTag));
        }
        
        /// <summary>
        /// Evaluates whether or not the given bag satisfies this logical expression
        /// </summary>
        /// <param name="bag">Bag to evaluate</param>
        /// <param name="attrTag">Optional properties only: alternative tag to look for (this exists for
        /// virtual attribute support)</param>
        /// <returns>Whether or not the bag satisfies the query/expression</returns>
        public virtual bool EvaluateForProperty(PropertyBag bag, AttributeTag attrTag )
        {
            if (bag == null)
            {
                throw new ArgumentNullException("bag");
            }
            return false;
        }
    }
}
