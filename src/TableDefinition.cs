using System;
using System.Collections.Generic;
using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /* --- "table" element -------------------------------------------------------

      TableDefinition is the main ContentDefinition class and a PrefixedDefinition. 
      It represents the table element, an element child of the contents container 
      element, the element that contains all of the table element's properties.
      
      --- table element examples ---

      Note: only basic example is shown here.

      <contents>    
        <table id="basic_test_table">       
            <countTag value="NumTables" />          
            <properties>              
                <string name="name" sysAttributeTag="TableName" />          
                <enum name="index">                
                  <valueMap>                  
                    <value attributeValue="index=coord" value="coord" />
                    <value attributeValue="index=frame" value="frame" />
                    <value attributeValue="index=none" value="none" />
                  </valueMap>
                  <sysAttribute tag="TableIndex" />
                </enum>            
            </properties>        
        </table>
      </contents>

      --- see TableDefinitionParser.cs for more information ---------------------- */


    /// <summary>
    /// Represents a multi-column table property.
    /// </summary>
    public class TableDefinition : ContentDefinition
    {
        /// <summary>
        /// Tag used to count how many instances of tables are in the parameter group,
        /// if this table contains indexed properties (multi-column).
        /// </summary>
        public AttributeTag Count { get; set; }

        /// <summary>
        /// Collection of <see cref="PropertyDefinition"/> in the table, in the order they
        /// would appear in a table editor.
        /// </summary>
        public List<PropertyDefinition> Properties { get; set; }

        /// <summary>
        /// The override of the PrefixedIDOverride property.
        /// </summary>
        protected override string PrefixedIDOverride
        {
            get { return "table." + ID; }
        }

        /// <summary>
        /// Merges another ContentDefinition into this one.
        /// If the other definition outweighs the current one, the other one is returned;
        /// otherwise the current one is returned.
        /// </summary>
        /// <param name="other">ContentDefinition to merge into the current one.</param>
        /// <param name="bag">Bag with the current system metadata.</param>
        /// <returns>Merged ContentDefinition.</returns>
        public override ContentDefinition CreateMerged(ContentDefinition other, PropertyBag bag)
        {
            var otherTable = other as TableDefinition;
            if (otherTable == null)
            {
                throw new ArgumentException("Cannot merge a TableDefinition with a " + other.GetType().Name);
            }

            return otherTable.CompareWeightTo(this, bag) > 0 ? other : this;
        }
    }
}
