using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Range info for a min-max style range.
    /// </summary>
    public class MinMaxRangeInfo : RangeInfo
    {
        #region Fields
        
        private AttributeTag _minTag;
        private AttributeTag _maxTag;

        private double _minValue;
        private double _maxValue;

        #endregion Fields

        /// <summary>
        /// Constructs the range info.
        /// </summary>
        public MinMaxRangeInfo()
        {
            MinValue = double.NaN;
            MaxValue = double.NaN;
        }

        #region Properties

        /// <inheritdoc />
        public override bool IsDiscrete { get { return false; } }

        /// <summary>
        /// Gets or sets the min tag to be looked up in the bag
        /// </summary>
        public AttributeTag MinTag { get { return _minTag; } set { _minTag = value; } }

        /// <summary>
        /// Gets or sets the max tag to be looked up in the bag
        /// </summary>
        public AttributeTag MaxTag { get { return _maxTag; } set { _maxTag = value; } }

        /// <summary>
        /// Only meaningful if MinTag is 0. If non-zero, it'll ignore any range info from the bag
        /// and use this minimum.
        /// </summary>
        public double MinValue { get { return _minValue; } set { _minValue = value; } }

        /// <summary>
        /// Only meaningful if MaxTag is 0. If non-zero, it'll ignore any range info from the bag
        /// and use this maximum.
        /// </summary>
        public double MaxValue { get { return _maxValue; } set { _maxValue = value; } }

        #endregion Properties

        /// <inheritdoc />
        public override RetType Visit<RetType>(RangeInfoVisitor<RetType> visitor)
        {
            return visitor.OnMinMaxRangeInfoCase(this);
        }
    }
}
