/*
 * Describes a property model's presence, display and write state. RulesEngine sets ShouldDisplay
 * and IsWritable from rule results, while IsPresent is read-only. IUpdatable adds a single Update
 * method.
 */
namespace NationalInstruments.Internal.MAX.ObjectModel
{
    public interface IPropertyModel
    {
        // The IsPresent property corresponds to whether the device currently exposes a value for the property.
        bool IsPresent { get; }

        // Whether the user interface element should be visible.  Note that the physical layout of the
        // UI is defined by the user interface but whether a group and/or element will be shown.  Note that
        // this property is separate from IsPresent in that a hidden element still has a value.
        bool ShouldDisplay { get; set; }

        // Returns true if the property is writable
        bool IsWritable { get; set; }
    }

    public interface IUpdatable
    {
        void Update();
    }
}
