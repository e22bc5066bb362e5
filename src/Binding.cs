namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Defines a sysexpert to property binding.
    /// </summary>
    internal class Binding
    {
        /// <summary>
        /// The name of the item to be bound to the sysexpert.
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// The sysexpert to be bound to the item.
        /// </summary>
        public string SysExpert { get; set; }

        /// <summary>
        /// The filtering rules to decide which expertID to match which item.
        /// </summary>
        public LogicElement Filter { get; set; }
    }
}
