using System;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Class that represents a visitor for range info from set type variants.
    /// </summary>
    /// <typeparam name="RetType">The return type from the visit functions</typeparam>
    public class RangeInfoVisitor<RetType>
    {
        /// <summary>
        /// Case representing the range information for an attribute list.
        /// </summary>
        public Func<AttributeListRangeInfo, RetType> AttributeListRangeInfoCase { get; set; }

        /// <summary>
        /// Case representing the range information for a bitset.
        /// </summary>
        public Func<BitsetRangeInfo, RetType> BitsetRangeInfoCase { get; set; }

        /// <summary>
        /// Case representing the range information for a delimited list.
        /// </summary>
        public Func<DelimitedListRangeInfo, RetType> DelimitedListRangeInfoCase { get; set; }

        /// <summary>
        /// Case representing the range information for constant options.
        /// </summary>
        public Func<ConstOptionsRangeInfo, RetType> ConstOptionsRangeInfoCase { get; set; }

        /// <summary>
        /// Case representing the range information for min max.
        /// </summary>
        public Func<MinMaxRangeInfo, RetType> MinMaxRangeInfoCase { get; set; }

        /// <summary>
        /// Default case, used when no specific case is set.
        /// </summary>
        public Func<RetType> DefaultCase { get; set; }

        /// <summary>
        /// This method is called when an AttributeListRangeInfoCase is visited.
        /// </summary>
        /// <param name="info">a AttributeListRange</param>
        /// <returns>RetType</returns>
        public virtual RetType OnAttributeListRangeInfoCase(AttributeListRangeInfo info)
        {
            if (AttributeListRangeInfoCase != null)
            {
                return AttributeListRangeInfoCase(info);
            }

            return OnDefaultCase();
        }

        /// <summary>
        /// This method is called when an BitsetRangeInfoCase is visited.
        /// </summary>
        /// <param name="info">a BitSetRange</param>
        /// <returns>RetType</returns>
        public virtual RetType OnBitsetRangeInfoCase(BitsetRangeInfo info)
        {
            if (BitsetRangeInfoCase != null)
            {
                return BitsetRangeInfoCase(info);
            }

            return OnDefaultCase();
        }

        /// <summary>
        /// This method is called when an DelimitedListRangeInfoCase is visited.
        /// </summary>
        /// <param name="info">a DelimitedRange</param>
        /// <returns>RetType</returns>
        public virtual RetType OnDelimitedListRangeInfoCase(DelimitedListRangeInfo info)
        {
            if (DelimitedListRangeInfoCase != null)
            {
                return DelimitedListRangeInfoCase(info);
            }

            return OnDefaultCase();
        }

        /// <summary>
        /// This method is called when an ConstOptionsRangeInfoCase is visited.
        /// </summary>
        /// <param name="info">a ConstOptionsRange</param>
        /// <returns>RetType</returns>
        public virtual RetType OnConstOptionsRangeInfoCase(ConstOptionsRangeInfo info)
        {
            if (ConstOptionsRangeInfoCase != null)
            {
                return ConstOptionsRangeInfoCase(info);
            }

            return OnDefaultCase();
        }

        /// <summary>
        /// This method is called when an MinMaxRangeInfoCase is visited.
        /// </summary>
        /// <param name="info">a MinMaxRange</param>
        /// <returns>RetType</returns>
        public virtual RetType OnMinMaxRangeInfoCase(MinMaxRangeInfo info)
        {
            if (MinMaxRangeInfoCase != null)
            {
                return MinMaxRangeInfoCase(info);
            }

            return OnDefaultCase();
        }

        /// <summary>
        /// This method is called when no specific case handles the visit.
        /// </summary>
        /// <returns>RetType</returns>
        public virtual RetType OnDefaultCase()
        {
            if (DefaultCase != null)
            {
                return DefaultCase();
            }

            return default(RetType);
        }
    }
}
