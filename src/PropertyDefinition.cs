using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Data structure representing UI property content
    /// </summary>
    public class PropertyDefinition : ContentDefinition
    {
        #region Private Fields

        private bool _isCopied;

        #endregion

        /// <summary>
        /// Constructs an empty property definition
        /// </summary>
        public PropertyDefinition ()
        {
        }

        private PropertyDefinition(PropertyDefinition other)
        {
            _isCopied = true;

            ID = other.ID;
            ItemID = other.ItemID;
            SysExpert = other.SysExpert;
            Weight = other.Weight;
            Order = other.Order;

            Caption = other.Caption;
            SysAttr = other.SysAttr;
            Index = other.Index;
            PropertySysExpert = other.PropertySysExpert;
            IsWritable = other.IsWritable;
            Visibility = other.Visibility;
            IsDelayed = other.IsDelayed;
            UndefinedIf = other.UndefinedIf;
            PlaceholderText = other.PlaceholderText;
            ExpectedType = other.ExpectedType;
            RangeInfo = other.RangeInfo;
            FormatInfo = other.FormatInfo;
        }

        #region Properties

        /// <summary>
        /// Localized caption for this property
        /// </summary>
        public string Caption { get; set; }
        
        /// <summary>
        /// SysAttr for this property
        /// </summary>
        public AttributeTag SysAttr { get; set; }
        
        /// <summary>
        /// Offset from the SysAttr when used in a driver SysExpert
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Overrides whether we retrieve this property for all attributes, or just the sys experts specified
        /// </summary>
        public string PropertySysExpert { get; set; }

        /// <summary>
        /// True if this property is writable
        /// </summary>
        public bool IsWritable { get; set; }

        /// <summary>
        /// Indicates that the property should not be shown when false, or that the property should be ghosted.
        /// </summary>
        public PropertyVisibility Visibility { get; set; }

        /// <summary>
        /// Whether or not the property is delayed (retrieved later than all the rest)
        /// </summary>
        public bool IsDelayed { get; set; }
        
        /// <summary>
        /// A .NET Expression defining when this property should be considered undefined
        /// </summary>
        public string UndefinedIf { get; set; }

        /// <summary>
        /// The placeholder text to display when this property is undefined
        /// </summary>
        public string PlaceholderText { get; set; }
        
        /// <summary>
        /// Expected datatype for viewmodel; note that retrieved property may be of a different type
        /// </summary>
        public PropertyType ExpectedType { get; set; }

        /// <summary>
        /// Property range
        /// </summary>
        public RangeInfo RangeInfo { get; set; }
        
        /// <summary>
        /// Property format 
        /// </summary>
        public FormatInfo FormatInfo { get; set; }

        #endregion Properties
        
        /// <summary>
        /// Retrieves the prop type for this definition, grabbing it from the bag if the bag has it or returning
        /// the expected type otherwise.
        /// </summary>
        /// <param name="bag">Bag to check.</param>
        /// <returns>PropType for this definition as it pertains to the bag.</returns>
        public PropertyType GetAttributeType(PropertyBag bag)
        {
            if (bag.ContainsProperty(SysAttr))
            {
                return bag[SysAttr].Type;
            }
            return ExpectedType;
        }

        /// <summary>
        /// Produces the index attribute tag for this property, taking into account the property sys expert.
        /// </summary>
        /// <param name="bag">Property bag to query </param>
        /// <returns>Attribute tag that can be used to index the appropriate property</returns>
        public AttributeTag GetSysAttrWithIndex(PropertyBag bag)
        {
            //Go through the drivers in the property bag looking for the provided sys expert to specify the index
            if (!string.IsNullOrEmpty(PropertySysExpert))
            {
                var drivers = (int) bag[AttributeTag.NumberOfDrivers];
                for (int driver = 0; driver < drivers; driver++)
                {
                    if (PropertySysExpert.Equals((string) bag[AttributeTag.DriverProgName0 + driver],
                                                 System.StringComparison.OrdinalIgnoreCase))
                    {
                        return SysAttr + driver;
                    }
                }
            }
            
            return SysAttr + Index; //Default to the given index if the sys expert wasn't defined or found
        }

        /// <inheritdoc />
        protected override string PrefixedIDOverride
        {
            get { return "property." + ID; }
        }

        /// <inheritdoc />
        public override ContentDefinition CreateMerged(ContentDefinition other, PropertyBag bag)
        {
            var otherProp = other as PropertyDefinition;
            if (otherProp == null)
            {
                throw new System.ArgumentException("Cannot merge a PropertyDefinition with a " +
                                                   other.GetType().Name);
            }

            //Figure out which one is heavier
            PropertyDefinition lighterProp, heavierProp;
            if (otherProp.CompareWeightTo(this, bag) > 0)
            {
                heavierProp = otherProp;
                lighterProp = this;
            }
            else
            {
                heavierProp = this;
                lighterProp = otherProp;
            }

            var propDef = heavierProp;
            //fill in the nulls from the lighter prop if possible
            if (string.IsNullOrEmpty(heavierProp.Caption) && !string.IsNullOrEmpty(lighterProp.Caption))
            {
                if (!propDef._isCopied)
                {
                    propDef = new PropertyDefinition(heavierProp);
                }
                propDef.Caption = lighterProp.Caption;
            }
            return propDef;
        }
    }
}
