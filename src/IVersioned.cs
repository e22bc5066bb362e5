/*
 * Lets an object expose a settable CustomVersion.
 */
using System;
namespace NationalInstruments.Internal.Uixml
{
    public interface IVersioned
    {
        CustomVersion Version { get; set;}
    }
}
