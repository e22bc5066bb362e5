namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Possible ChangeTargets for the changed data elements
    /// These are all various elements that may have various value/attribute state modifications.
    /// </summary>
    public enum ChangeType
    {
        // The Visible change target signals that the data element should be visibility modified (color/placeholder label)
        Visible,
        // The Writable change target signals that the data element should be modified to be readonly or writable
        Writable,
        // The IsEnabled change target signals that the data element should be modified to be disabled or enabled
        IsEnabled,
        // The Caption change target signals that the data element's caption display should be modified.
        Caption,
        // The Severity change target signals that the data element's message severity state should be changed
        Severity,
    }
}
