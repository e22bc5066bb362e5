using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Retrieval strategy that uses the local file system to load uixml
    /// </summary>
    public class FileSystemXmlRetrievalStrategy : IXmlRetrievalStrategy
    {
        private string _uixmlDir;
        
        /// <summary>
        /// Constructs a retrieval strategy with the given uixml directory.
        /// </summary>
        /// <param name="uixmldir">The directory to read uixml from.</param>
        public FileSystemXmlRetrievalStrategy(string uixmldir)
        {
            _uixmlDir = uixmldir;
        }
        
        /// <inheritdoc /> 
        public void BeginGetBindingsXml(XmlRetrievedCallback callback)
        {
            Task task = new Task(() =>
                                 {
                                     try
                                     {
                                         var bindingsDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                                                                         new XElement("allbindings"));
                                         //Load each binding file, clipping the .binding.xml suffix to get the name
                                         foreach (string filePath in Directory.EnumerateFiles(_uixmlDir, ItemXmlConstants.BindingXmlSuffix))
                                         {
                                             string fileName = Path.GetFileName(filePath);
                                             string name = fileName.Substring(0, fileName.Length - (ItemXmlConstants.BindingXmlSuffix.Length - 1));
                                             AppendFileContents(bindingsDoc, name, ".binding.xml", true, false);
                                         }
                                         
                                         //Done
                                         callback(XmlLoadResult.Success, GetXmlString(bindingsDoc));
                                     }
                                     catch (Exception)
                                     {
                                         callback(XmlLoadResult.RequestFailed, null);
                                     }
                                 });
            task.Start();
        }

        /// <inheritdoc /> 
        public void BeginGetSharedTemplatesXml(XmlRetrievedCallback callback)
        {
            Task task = new Task(() =>
                                 {
                                     try
                                     {
                                         var includeDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                                                                        new XElement("allshared"));
                                         //Load each include file, clipping the .shared.xml suffix to get the name
                                         foreach (string filePath in Directory.EnumerateFiles(_uixmlDir, ItemXmlConstants.SharedXmlSuffix))
                                         {
                                             string fileName = Path.GetFileName(filePath);
                                             string name = fileName.Substring(0, fileName.Length - (ItemXmlConstants.SharedXmlSuffix.Length - 1));
                                             AppendFileContents(includeDoc, name, ".shared.xml", true, true);
                                         }
                                        
                                         //Done
                                         callback(XmlLoadResult.Success, GetXmlString(includeDoc));
                                     }
                                     catch (Exception)
                                     {
                                         callback(XmlLoadResult.RequestFailed, null);
                                     }
                                 });
            task.Start();
        }

        /// <inheritdoc />
        public void BeginGetItemDefinitionXml(ICollection<string> itemNamesToFetch, XmlRetrievedCallback callback)
        {
            Task task = new Task(() =>
                                 {
                                     try
                                     {
                                         var document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                                                                      new XElement("definitions"));
                                         //Load each file the requestor asked for, calling the callback with an error on failure.
                                         foreach (var itemName in itemNamesToFetch)
                                         {
                                             if(!AppendFileContents(document, itemName, ".def.xml", true, true))
                                                 throw new FileNotFoundException();
                                         }
                                     
                                         //Done
                                         callback(XmlLoadResult.Success, GetXmlString(document));
                                     }
                                     catch (FileNotFoundException)
                                     {
                                         callback(XmlLoadResult.IncompleteData, null);
                                     }
                                     catch (Exception)
                                     {
                                         callback(XmlLoadResult.RequestFailed, null);
                                     }
                                 });
            task.Start();
        }

        private bool AppendFileContents(XDocument document, string itemName, string fileExtension, bool addItemNameAsId, bool addConstFile)
        {
            string filePath = Path.Combine(_uixmlDir, itemName + fileExtension);
            if (!File.Exists(filePath))
                return false;
            XDocument fileAsXdoc = XDocument.Parse(File.ReadAllText(filePath));
            //To differentiate between different sections within each item, we append it's name as an Id attribute to the root element
            if(addItemNameAsId)
                fileAsXdoc.Root.Add(new XAttribute("id", itemName));
            //Some definitions also have have const files detailing shared information (such as placeholder text)
            //Since the loader won't look for files by item name anymore, we just register the const file along with the definition
            if(addConstFile)
                AppendFileContents(fileAsXdoc, itemName, GetConstFileExtension(itemName), false, false); 
            //Insert the file contents into our collective document
            //This puts item definition file contents at the top-level, so the loader only has to search a single document
            document.Root.Add(fileAsXdoc.Nodes());
            
            return true;
        }

        //Writes the xml document as a string with no formatting
        //The document declaration must be written separately because we don't want to return the UTF16 encoding, but we still want the encoding for forwards compatibility.
        private string GetXmlString(XDocument document)
        {
            StringWriter sw = new StringWriter();
            sw.WriteLine(document.Declaration);
            sw.Write(document.ToString(SaveOptions.DisableFormatting));
            return sw.ToString();
        }
        
        //Returns a format specifier with appropriate culture for the definition with the given name
        private string GetConstFileExtension(string definitionName)
        {
            string filePath = Path.Combine(_uixmlDir, definitionName);
            string fileExt = string.Format(".const.{0}.xml", System.Globalization.CultureInfo.CurrentUICulture.Name);
            if (!File.Exists(filePath + fileExt))
            {
                fileExt = string.Format(".const.{0}.xml", System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
                if(!File.Exists(filePath + fileExt))
                    fileExt = ".const.xml";
            }
            return fileExt;
        }
    }
}
