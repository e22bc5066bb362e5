/*
 * Defines load result codes and a strategy for retrieving XML. Each
 * Begin method takes a callback that receives an XmlLoadResult and a data string. Bindings and
 * shared templates take no arguments, while item definitions are requested for a given collection
 * of item names. The codes are explicit, from Success at 0 to AlreadyLoaded at 4.
 */
using System.Collections.Generic;

namespace NationalInstruments.Internal.Uixml
{
    public enum XmlLoadResult
    {
        //XML was attained successfully
        Success = 0,
        //We failed to communicate with the data source, ie. we got a bag that existed but could not find any definitions for it
        RequestFailed = 1,
        //Data was found but there was no definitions that matched the required criterion
        IncompleteData = 2,
        //Parser error in XML
        ParseError = 3,
        //XML was already loaded
        AlreadyLoaded = 4
    }

    public interface IXmlRetrievalStrategy
    {
        void BeginGetBindingsXml(XmlRetrievedCallback callback);
        void BeginGetSharedTemplatesXml(XmlRetrievedCallback callback);
        void BeginGetItemDefinitionXml(ICollection<string> itemNamesToFetch, XmlRetrievedCallback callback);
    }
}
