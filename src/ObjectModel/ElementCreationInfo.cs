using NationalInstruments.Internal.MAX.ObjectModel;

namespace NationalInstruments.Internal.Uixml.ObjectModel
{
    /// <summary>
    /// Closure for passing callbacks around.
    /// </summary>
    public delegate SimplePropertyModel CustomPropertyModelFactory(PropertyDefinition definition, SysApiPropertyGroupManager manager);
}
