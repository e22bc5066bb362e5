namespace NationalInstruments.Internal.Uixml
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using NationalInstruments;
    using NationalInstruments.Internal.MAX;
    using NationalInstruments.Internal.MAX.ObjectModel;
    using NationalInstruments.SystemApi;

    /// <summary>
    /// Callback to be invoked when the load operation is complete.
    /// </summary>
    /// <param name="loadResult">The result indicating state.</param>
    /// <param name="userState">The user state passed in to begin method.</param>
    public delegate void XmlLoadedCallback(XmlLoadResult loadResult, object userState);

    /// <summary>
    /// Callback invoked from background threads when the xml document has been provided by the 
    /// retrieval strategy.
    /// </summary>
    /// <param name="loadResult">How loading completed.</param>
    /// <param name="xmlDocument">The xml document.</param>
    public delegate void XmlRetrievedCallback(XmlLoadResult loadResult, string xmlDocument);

    /// <summary>
    /// Callback to be fired when definitions have been loaded for an item.
    /// </summary>
    /// <param name="loadResult">Indicates if the load was successful.</param>
    /// <param name="definition">The newly created definition.</param>
    /// <param name="userState">The user state passed into the loader.</param>
    public delegate void ItemDefinitionLoadedCallback(XmlLoadResult loadResult, ItemDefinition definition, object userState);

    /// <summary>
    /// A class that takes retrieval and launch strategies and provides xml parsing methods
    /// for parsing bindings and finding proper item definition xml blobs.
    /// </summary>
    public class XmlItemManager
    {
        // Namespaces are defined as static fields to prevent allocating over and over again.
        private static readonly XNamespace[] _knownItemNamespaces = new XNamespace[] { "http://www.ni.com/uixml/item/v2.0", "http://www.ni.com/uixml/item/2014" };
        private static readonly XNamespace[] _knownBindingNamespaces = new XNamespace[] { "http://www.ni.com/uixml/binding/v2.0", "http://www.ni.com/uixml/binding/2014" };
        private static readonly XNamespace[] _knownSharedNamespaces = new XNamespace[] { "http://www.ni.com/uixml/shared/2015" };
        /// <summary>
        /// Retrieval method for item xml.
        /// </summary>
        private IXmlRetrievalStrategy _retrievalStrategy;

        /// <summary>
        /// Method for launching a task.
        /// </summary>
        private ILaunchStrategy _launchStrategy;

        /// <summary>
        /// Bindings needed for a given resource type.
        /// </summary>
        private List<Binding> _bindings = null;

        /// <summary>
        /// A lock for bindings related stuff.
        /// </summary>
        private object _bindingsLock;

        /// <summary>
        /// Shared Templates for this resource type
        /// </summary>
        private VersionedDictionary<CommandTemplate> _sharedCommandTemplates = null;

        /// <summary>
        /// A lock for sharedcommand templates related stuff.
        /// </summary>
        private object _sharedCommandTemplatesLock;

        /// <summary>
        /// A list of ItemDefinitions to be merged for an available item.
        /// </summary>
        private Dictionary<string, List<string>> _boundItemNames;
        
        /// <summary>
        /// Item definitions that have been parsed out of an xml document and cached for later use.
        /// </summary>
        private Dictionary<string, ItemDefinition> _cachedItemDefinitions;
    
        /// <summary>
        /// A lock for the cached item definitions table for thread safety.
        /// </summary>
        private object _cachedItemDefinitionsLock;

        /// <summary>
        /// Commands that should not be displayed.
        /// </summary>
        private List<string> _blackListedActionIds;

        /// <summary>
        /// A constant that represents target address of the xml item.
        /// </summary>
        private string _targetAddress;

        /// <summary>
        /// Initializes a new instance of the XmlItemManager class.
        /// </summary>
        /// <param name="targetAddress">The target address substituted for {targetaddress} strings.</param>
        /// <param name="retrievalStrategy">The retrieval strategy to be used when getting xml definitions.</param>
        /// <param name="launchStrategy">The launch strategy to be used when parsing actions.</param>
        public XmlItemManager(string targetAddress, IXmlRetrievalStrategy retrievalStrategy, ILaunchStrategy launchStrategy)
        {
            _targetAddress = string.IsNullOrEmpty(targetAddress) ? "localhost" : targetAddress;
            _retrievalStrategy = retrievalStrategy;
            _launchStrategy = launchStrategy;
            _boundItemNames = new Dictionary<string, List<string>>();
            _cachedItemDefinitions = new Dictionary<string, ItemDefinition>();
            _cachedItemDefinitionsLock = new object();
            _bindingsLock = new object();
            _sharedCommandTemplatesLock = new object();
            _blackListedActionIds = new List<string>();
        }

        /// <summary>
        /// Gets a value indicating whether bindings have been loaded yet.
        /// </summary>
        public bool HasBindings
        {
            get
            {
                lock (_bindingsLock)
                {
                    return _bindings != null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether shared templates have been loaded yet.
        /// </summary>
        public bool HasSharedCommandTemplates
        {
            get
            {
                lock (_sharedCommandTemplatesLock)
                {
                    return _sharedCommandTemplates != null && !_sharedCommandTemplates.IsEmpty;
                }
            }
        }

        /// <summary>
        /// Adds an actionId that is blacklisted and should not be shown.
        /// </summary>
        /// <param name="id">The id of the command.</param>
        public void AddBlacklistedActionId(string id)
        {
            _blackListedActionIds.Add(id);
        }

        /// <summary>
        /// Signals that an item uri has changed and needs to be updated.
        /// </summary>
        /// <param name="oldItemUri">The previous item uri for an item.</param>
        /// <param name="newItemUri">The new uri for the item.</param>
        public void ChangeItemUri(string oldItemUri, string newItemUri)
        {
            List<string> definitionNames;
            if (_boundItemNames.TryGetValue(oldItemUri, out definitionNames))
            {
                _boundItemNames.Remove(oldItemUri);
                _boundItemNames[newItemUri] = definitionNames;
            }
        }

        /// <summary>
        /// Begins loading the Bindings into memory asynchronously.
        /// </summary>
        /// <param name="callback">The function to invoke once the bindings have been loaded.</param>
        /// <param name="state">A user state parameter that is passed back into the callback.</param>
        public void BeginLoadBindings(XmlLoadedCallback callback, object state)
        {
            if (HasBindings)
            {
                callback(XmlLoadResult.AlreadyLoaded, state);
                return;
            }

            if (_retrievalStrategy != null)
            {
                _retrievalStrategy.BeginGetBindingsXml((result, bindingsString) =>
                {
                    if (result == XmlLoadResult.Success)
                    {
                        if (string.IsNullOrEmpty(bindingsString))
                        {
                            result = XmlLoadResult.IncompleteData;
                        }
                        else
                        {
                            try
                            {
                                lock (_bindingsLock)
                                {
                                    _bindings = ParseBindings(bindingsString);
                                }
                            }
                            catch (Exception)
                            {
                                result = XmlLoadResult.ParseError;
                            }
                        }
                    }

                    callback(result, state);
                });
            }
        }
        
        /// <summary>
        /// Begins loading the Shared Templates into memory asynchronously.
        /// </summary>
        /// <param name="callback">The function to invoke once the templates have been loaded.</param>
        /// <param name="state">A user state parameter that is passed back into the callback.</param>
        public void BeginLoadSharedTemplates(XmlLoadedCallback callback, object state)
        {
            if (HasSharedCommandTemplates)
            {
                callback(XmlLoadResult.AlreadyLoaded, state);
                return;
            }

            if (_retrievalStrategy != null)
            {
                _retrievalStrategy.BeginGetSharedTemplatesXml((result, sharedTemplatesString) =>
                {
                    if (result == XmlLoadResult.Success)
                    {
                        if (string.IsNullOrEmpty(sharedTemplatesString))
                        {
                            result = XmlLoadResult.IncompleteData;
                        }
                        else
                        {
                            try
                            {
                                ParseSharedTemplates(sharedTemplatesString);
                            }
                            catch (Exception)
                            {
                                result = XmlLoadResult.ParseError;
                            }
                        }
                    }

                    callback(result, state);
                });
            }
        }

        /// <summary>
        /// Binds the Item based on the current properties.
        /// </summary>
        /// <param name="bag">The property bag for the available item.</param>
        /// <param name="bindingsChanged">Indicates that Item Definitions will need to be reloaded due to property changes.</param>
        /// <returns>A boolean value indicating whether the item is bound.</returns>
        public bool Bind(PropertyBag bag, out bool bindingsChanged)
        {
            string itemUri = (string)bag[AttributeTag.ItemURI];

            // Bind the item against the list of bindings (must be loaded, already or otherwise)
            List<string> itemNames = new List<string>();

            lock (_bindingsLock)
            {
                foreach (Binding item in _bindings)
                {
                    if (item.Filter.Evaluate(bag))
                    {
                        itemNames.Add(item.ItemName);
                    }
                }
            }

            bindingsChanged = true;
            List<string> priorItemNames;
            if (_boundItemNames.TryGetValue(itemUri, out priorItemNames))
            {
                bindingsChanged = !priorItemNames.SequenceEqual(itemNames);
            }

            _boundItemNames[itemUri] = itemNames;

            return itemNames.Count > 0;
        }

        /// <summary>
        /// Begins asynchronous load of an item definition.  The callback will occur eventually, but not
        /// necessarily within the same synchronization context.
        /// </summary>
        /// <param name="bag">The property bag for the available item.</param>
        /// <param name="callback">A method to be called once the definitions are available.</param>
        /// <param name="state">A user state object to be passed back into the callback.</param>
        public void BeginLoadItemDefinition(PropertyBag bag, ItemDefinitionLoadedCallback callback, object state)
        {
            List<string> itemNames;
            string itemUri = (string)bag[AttributeTag.ItemURI];
            if (!_boundItemNames.TryGetValue(itemUri, out itemNames) || itemNames.Count == 0)
            {
                throw new InvalidOperationException("Attempted to load the item definition for an unbound item.");
            }

            // See if the definition is already cached.
            ItemDefinition mergedDefinition = null;
            List<string> unCachedItemNames;
            lock (_cachedItemDefinitionsLock)
            {
                unCachedItemNames = itemNames.Where(name => !_cachedItemDefinitions.ContainsKey(name)).ToList();

                if (unCachedItemNames.Count == 0)
                {
                    mergedDefinition = ItemDefinition.CreateMerged(itemNames.Select(name => _cachedItemDefinitions[name]), bag);
                }
            }

            if (mergedDefinition != null)
            {
                callback(XmlLoadResult.Success, mergedDefinition, state);
                return;
            }

            if (_retrievalStrategy != null)
            {
                _retrievalStrategy.BeginGetItemDefinitionXml(unCachedItemNames, (result, xmlItemDefinitionsString) =>
                {
                    IEnumerable<ItemDefinition> itemDefinitions;
                    lock (_cachedItemDefinitionsLock)
                    {
                        if (!string.IsNullOrEmpty(xmlItemDefinitionsString))
                        {
                            try
                            {
                                foreach (ItemDefinition itemDef in ParseItemDefinitions(xmlItemDefinitionsString))
                                {
                                    _cachedItemDefinitions[itemDef.ID] = itemDef;
                                }
                            }
                            catch (Exception)
                            {
                                result = XmlLoadResult.ParseError;
                            }
                        }

                        // We cached everything we could, but we may still have missing item definitions
                        // so only the definitions that are available will be merged.
                        itemDefinitions = itemNames.Where(name => _cachedItemDefinitions.ContainsKey(name)).Select(name => _cachedItemDefinitions[name]).ToList();
                    }

                    if (itemDefinitions.Count() >= 1)
                    {
                        mergedDefinition = ItemDefinition.CreateMerged(itemDefinitions, bag);
                    }

                    callback(result, mergedDefinition, state);
                });
            }
        }

        /// <summary>
        /// Parses the item definitions in an xml document and merges them into one definition.
        /// </summary>
        /// <param name="bag">The property bag for the available item.</param>
        /// <param name="itemXml">The xml document containing definitions and rules.</param>
        /// <returns>The merged definition, or null if none could be parsed.</returns>
        public ItemDefinition ParseMergedItem(PropertyBag bag, string itemXml)
        {
            ItemDefinition mergedDefinition = null;
            try
            {
                IEnumerable<ItemDefinition> itemDefinitions = ParseItemDefinitions(itemXml);
                if (itemDefinitions.Count() >= 1)
                {
                    mergedDefinition = ItemDefinition.CreateMerged(itemDefinitions, bag);
                }
            }
            catch (Exception)
            {
            }

            return mergedDefinition;
        }

        /// <summary>
        /// Gets an element if it is in one of the known XML namespaces, returns false otherwise.
        /// </summary>
        /// <param name="element">Element we want namespace from.</param>
        /// <param name="knownNamespaces">A list of known namespaces.</param>
        /// <returns>Is it in a known namespace.</returns>
        private static bool InKnownNamespace(XElement element, XNamespace[] knownNamespaces)
        {
            XNamespace ns = element.Name.Namespace;
            if (string.IsNullOrEmpty(ns.ToString()))
            {
                return true;
            }

            foreach (XNamespace knownNamespace in knownNamespaces)
            {
                if (knownNamespace == ns)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether an element is one of the supported types.
        /// </summary>
        /// <param name="element">Element to evaluate.</param>
        /// <param name="name">Name of type.</param>
        /// <returns>Is the element supported.</returns>
        private static bool ElementMatchesDefinitionName(XElement element, string name)
        {
            return element != null
                && element.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase)
                && InKnownNamespace(element, _knownItemNamespaces);
        }

        /// <summary>
        /// Determines whether an element is one of the supported types.
        /// </summary>
        /// <param name="element">Element to evaluate.</param>
        /// <param name="name">Name of type.</param>
        /// <returns>Is the element supported.</returns>
        private static bool ElementMatchesBindingName(XElement element, string name)
        {
            return (element != null)
                && (element.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase))
                && InKnownNamespace(element, _knownBindingNamespaces);
        }

        /// <summary>
        /// Determines whether an element is one of the supported types.
        /// </summary>
        /// <param name="element">Element to evaluate.</param>
        /// <param name="name">Name of type.</param>
        /// <returns>Is the element supported.</returns>
        private static bool ElementMatchesSharedName(XElement element, string name)
        {
            return element != null
                && element.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase)
                && InKnownNamespace(element, _knownSharedNamespaces);
        }

        /// <summary>
        /// Finds all the the children that are of definition elements of known type in the item definition namespace.
        /// </summary>
        /// <param name="rootElement">A parent element to begin iteration at.</param>
        /// <returns>An iterator of all definitions.</returns>
        private static IEnumerable<XElement> SupportedItemElements(XElement rootElement)
        {
            foreach (XElement element in rootElement.Elements())
            {
                if (InKnownNamespace(element, _knownItemNamespaces))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Finds all the children that are of binding elements of known type in the item binding namespace.
        /// </summary>
        /// <param name="rootElement">A parent element to begin iteration at.</param>
        /// <returns>An iterator of all definitions.</returns>
        private static IEnumerable<XElement> SupportedBindingElements(XElement rootElement)
        {
            foreach (XElement element in rootElement.Elements())
            {
                if (InKnownNamespace(element, _knownBindingNamespaces))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Finds all the children that are of binding elements of known type in the item shared namespace.
        /// </summary>
        /// <param name="rootElement">A parent element to begin iteration at.</param>
        /// <returns>An iterator of all definitions.</returns>
        private static IEnumerable<XElement> SupportedSharedElements(XElement rootElement)
        {
            foreach (XElement element in rootElement.Elements())
            {
                if (InKnownNamespace(element, _knownSharedNamespaces))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Reads a logic element and combines it with a sysexpert condition.
        /// </summary>
        /// <param name="logicElement">Logic Element.</param>
        /// <param name="sysexpert">expert to execute</param>
        /// <returns>Logic</returns>
        private static LogicElement ParseLogicElement(XElement logicElement, string sysexpert)
        {
            if (logicElement == null && string.IsNullOrEmpty(sysexpert))
            {
                throw new ArgumentNullException();
            }

            LogicElement xmlBindings = null;

            if (logicElement != null)
            {
                xmlBindings = ParseLogicElement(logicElement);
            }

            if (string.IsNullOrEmpty(sysexpert))
            {
                if (xmlBindings == null)
                {
                    throw new ArgumentNullException();
                }

                return xmlBindings;
            }
            else
            {
                EqElement expertBinding = new EqElement()
                {
                    SysAttr = AttributeTag.DriverProgName0,
                    CountTag = AttributeTag.NumberOfDrivers,
                    ExpectedValue = sysexpert
                };

                if (xmlBindings == null)
                {
                    return expertBinding;
                }
                else
                {
                    return new AndElement()
                    {
                        Children = new LogicElement[] { xmlBindings, expertBinding }
                    };
                }
            }
        }

        /// <summary>
        /// Reads a an eq, has, or logic tag.
        /// </summary>
        /// <param name="logicElement">Logic Element.</param>
        /// <returns>Logic</returns>
        private static LogicElement ParseLogicElement(XElement logicElement)
        {
            if (logicElement == null)
            {
                throw new ArgumentNullException();
            }

            if (ElementMatchesBindingName(logicElement, "eq"))
            {
                return new EqElement
                {
                    SysAttr = (AttributeTag)(int)logicElement.Attribute("sysattr"),
                    ExpectedValue = (string)logicElement.Attribute("value"),
                    CountTag = (AttributeTag)(Optional<int>(logicElement.Attribute("count"), (int)AttributeTag.None)),
                    Index = Optional<int>(logicElement.Attribute("index"), 0),
                };
            }
            else if (ElementMatchesBindingName(logicElement, "has"))
            {
                return new HasElement
                {
                    SysAttr = (AttributeTag)(int)logicElement.Attribute("sysattr"),
                };
            }
            else if (ElementMatchesBindingName(logicElement, "and"))
            {
                return new AndElement
                {
                    Children = SupportedBindingElements(logicElement).Select(e => ParseLogicElement(e)).ToList()
                };
            }
            else if (ElementMatchesBindingName(logicElement, "or"))
            {
                return new OrElement
                {
                    Children = SupportedBindingElements(logicElement).Select(e => ParseLogicElement(e)).ToList()
                };
            }
            else if (ElementMatchesBindingName(logicElement, "not"))
            {
                return new NotElement
                {
                    Child = ParseLogicElement(SupportedBindingElements(logicElement).First())
                };
            }
            else if (InKnownNamespace(logicElement, _knownBindingNamespaces))
            {
                throw new InvalidOperationException();
            }

            return null;
        }

        /// <summary>
        /// Parses Shared Templates based on UIXml.
        /// </summary>
        /// <param name="xmlString">The xml document containing definitions and rules.</param>
        private void ParseSharedTemplates(string xmlString)
        {
            XDocument doc = XDocument.Parse(xmlString);
            lock (_sharedCommandTemplatesLock)
            {
                _sharedCommandTemplates = new VersionedDictionary<CommandTemplate>();
                foreach (XElement sharedElement in SupportedSharedElements(doc.Root))
                {
                    if (ElementMatchesSharedName(sharedElement, "shared"))
                    {
                        Dictionary<string, string> constLookupTable = new Dictionary<string, string>();
                        constLookupTable["targetaddress"] = _targetAddress;
                        foreach (XElement strElement in sharedElement.Descendants("str"))
                        {
                            string name = (string)strElement.Attribute("name");
                            string value = strElement.Value;

                            if (name != null && value != null)
                            {
                                constLookupTable[name] = value;
                            }
                        }

                        foreach (XElement templateElement in SupportedSharedElements(sharedElement))
                        {
                            if (ElementMatchesSharedName(templateElement, "commandtemplate") &&
                                templateElement.Attribute("id") != null)
                            {
                                try
                                {
                                    CustomVersion version;
                                    if (templateElement.Attribute("version") == null)
                                    {
                                        version = new CustomVersion();
                                    }
                                    else
                                    {
                                        version = new CustomVersion((string)templateElement.Attribute("version"), ComponentVersionLevel.Minor, true);
                                    }

                                    string id = (string)templateElement.Attribute("id");
                                    _sharedCommandTemplates.Add(id, new CommandTemplate
                                    {
                                        ID = id,
                                        Version = version,
                                        Caption = GetCommandCaption(templateElement, constLookupTable),
                                        Description = GetCaptionString(templateElement.Attribute("description"), constLookupTable),
                                        Action = ParseAction(templateElement, constLookupTable, true)
                                    });
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses bindings based on UIXml.
        /// </summary>
        /// <param name="xmlString">The xml document containing bindings.</param>
        /// <returns>A list of parsed bindings.</returns>
        private List<Binding> ParseBindings(string xmlString)
        {
            XDocument doc = XDocument.Parse(xmlString);
            List<Binding> bindings = new List<Binding>();
            // Xml file is flat (no group, etc)
            foreach (XElement bindingElement in doc.Descendants())
            {
                if (bindingElement.Attribute("id") != null && ElementMatchesBindingName(bindingElement, "binding"))
                {
                    if (bindingElement.HasElements ||
                        bindingElement.Attribute("sysexpert") != null)
                    {
                        try
                        {
                            bindings.Add(new Binding()
                            {
                                ItemName = (string)bindingElement.Attribute("id"),
                                SysExpert = (string)bindingElement.Attribute("sysexpert"),
                                Filter = ParseLogicElement(SupportedBindingElements(bindingElement).FirstOrDefault(), (string)bindingElement.Attribute("sysexpert"))
                            });
                        }
                        catch (ArgumentNullException)
                        {
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                }
            }

            return bindings;
        }

        /// <summary>
        /// Parses Item Definitions based on UIXml.
        /// </summary>
        /// <param name="itemXml">The xml document containing definitions and rules.</param>
        private IEnumerable<ItemDefinition> ParseItemDefinitions(string itemXml)
        {
            Dictionary<string, string> constLookupTable = new Dictionary<string, string>();

            XDocument doc = XDocument.Parse(itemXml);

            // This is for setting {mystr} tags.
            foreach (XElement strElement in doc.Descendants("str"))
            {
                string name = (string)strElement.Attribute("name");
                string value = strElement.Value;

                if (name != null && value != null)
                {
                    constLookupTable[name] = value;
                }
            }

            // Add target address const lookup
            constLookupTable["targetaddress"] = _targetAddress;

            // Xml file is flat (no group, etc)
            return doc.Descendants()
                .Where(itemElement => ElementMatchesDefinitionName(itemElement, "item"))
                .Select(itemElement => new { itemElement, id = (string)itemElement.Attribute("id") })
                .Select(d => new { d.itemElement, d.id, rulesElement = GetRulesElementIfExists(d.itemElement) })
                .Select(d => new ItemDefinition
                {
                    ID = d.id,
                    ItemID = d.id, // Cannot be overriden
                    SysExpert = (string)d.itemElement.Attribute("sysexpert"),
                    Weight = Optional<int>(d.itemElement.Attribute("weight"), 0),
                    PropertyGroups = ParsePropertyGroups(d.itemElement, constLookupTable, d.id),
                    TopLevelCommands = ParseCommands(d.itemElement, (string)d.itemElement.Attribute("sysexpert"), constLookupTable, d.id),
                    Rules = ParseRules(d.rulesElement, constLookupTable, d.id),
                    DelayedRulesTags = ParseRulesForDelayedTags(d.rulesElement)
                });
        }

        /// <summary>
        /// Parses a list of Group Definitions.
        /// </summary>
        /// <param name="itemElement">XML element that contains a group.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>An ordered list of Group Definitions.</returns>
        private List<GroupDefinition> ParsePropertyGroups(XElement itemElement, Dictionary<string, string> constLookupTable, string itemId)
        {
            int runningDefaultOrder = int.MaxValue;
            string sysexpert = (string)itemElement.Attribute("sysexpert");

            return itemElement.Descendants()
                .Where(groupElement => ElementMatchesDefinitionName(groupElement, "group"))
                .Select(groupElement => new GroupDefinition
                {
                    ID = (string)groupElement.Attribute("id"),
                    ItemID = itemId ?? (string)groupElement.Attribute("itemid"),
                    Caption = GetCaptionString(groupElement.Attribute("caption"), constLookupTable),
                    SysExpert = sysexpert,
                    Weight = Optional<int>(groupElement.Attribute("weight"), 0),
                    Contents = ParseContents(groupElement, sysexpert, constLookupTable, itemId),
                    Order = runningDefaultOrder = Optional<int>(groupElement.Attribute("order"), runningDefaultOrder),
                    Commands = ParseCommands(groupElement, sysexpert, constLookupTable, itemId),
                    Messages = ParseMessages(groupElement, constLookupTable, itemId)
                }).ToList(); // collapse it back to a list so enumeration is executed now
        }

        /// <summary>
        /// Parses a list of Contents in the given group. Contents could be property or table .
        /// </summary>
        /// <param name="groupElement">Group of properties.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>An ordered list of property definitions.</returns>
        private List<ContentDefinition> ParseContents(XElement groupElement, string sysexpert, Dictionary<string, string> constLookupTable, string itemId)
        {
            List<ContentDefinition> result = new List<ContentDefinition>();
            int runningDefaultOrder = int.MaxValue;
            foreach (XElement propertyElement in SupportedItemElements(groupElement))
            {
                switch (propertyElement.Name.LocalName)
                {
                    case "arraytable":
                        result.Add(ParseSingleTable(propertyElement, sysexpert, constLookupTable, ref runningDefaultOrder, itemId));
                        break;
                    case "property":
                        result.Add(ParseSingleProperty(propertyElement, sysexpert, constLookupTable, ref runningDefaultOrder, itemId));
                        break;
                }
            }

            return result;
        }

        private TableDefinition ParseSingleTable(XElement tableElement, string sysexpert, Dictionary<string, string> constLookupTable, ref int runningDefaultOrder, string itemId)
        {
            runningDefaultOrder = Optional<int>(tableElement.Attribute("order"), runningDefaultOrder);
            TableDefinition table = new TableDefinition
            {
                ID = (string)tableElement.Attribute("id"),
                ItemID = itemId ?? (string)tableElement.Attribute("itemid"),
                Count = (AttributeTag)(int)tableElement.Attribute("count"),
                SysExpert = sysexpert,
                Weight = Optional<int>(tableElement.Attribute("weight"), 0),
                Order = runningDefaultOrder,
                Properties = ParseProperties(tableElement, sysexpert, constLookupTable, itemId)
            };

            return table;
        }

        /// <summary>
        /// Parses a property xml element into a property definition.
        /// </summary>
        /// <param name="propertyElement">The property element in xml</param>
        /// <param name="sysexpert">SysExpert node</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="runningDefaultOrder">Reference to the default order ordering for which elements appear in a group</param>
        /// <param name="itemId">unique Item ID</param>
        /// <returns>A populated PropertyDefinition.</returns>
        private PropertyDefinition ParseSingleProperty(XElement propertyElement, string sysexpert, Dictionary<string, string> constLookupTable, ref int runningDefaultOrder, string itemId)
        {           
            runningDefaultOrder = Optional<int>(propertyElement.Attribute("order"), runningDefaultOrder);
            PropertyDefinition definition = new PropertyDefinition
            {
                ID = (string)propertyElement.Attribute("id"),
                ItemID = itemId ?? (string)propertyElement.Attribute("itemid"),
                Caption = GetCaptionString(propertyElement.Attribute("caption"), constLookupTable),
                SysAttr = (AttributeTag)Optional<int>(propertyElement.Attribute("sysattr"), (int)AttributeTag.None),
                Index = Optional<int>(propertyElement.Attribute("index"), 0),
                PropertySysExpert = (string)propertyElement.Attribute("sysexpert"),
                SysExpert = sysexpert,
                Weight = Optional<int>(propertyElement.Attribute("weight"), 0),
                Order = runningDefaultOrder,
                Visibility = ParseVisibility((string)propertyElement.Attribute("visible")), // Maps: "always", "true", "false", null
                IsWritable = Optional<bool>(propertyElement.Attribute("writable"), false),
                IsDelayed = Optional<bool>(propertyElement.Attribute("delayed"), false),
                UndefinedIf = (string)propertyElement.Attribute("undefinedif"),
                PlaceholderText = GetCaptionString(propertyElement.Attribute("placeholder"), constLookupTable),
                ExpectedType = ParseType(propertyElement.Attribute("type")),         
                RangeInfo = ParseRangeInfo(propertyElement),
                FormatInfo = ParseFormatInfo(propertyElement, constLookupTable),
            };
            // SysAttr cannot be 0 when there is visuals involved
            if (definition.SysAttr == AttributeTag.None
                && definition.Visibility != PropertyVisibility.Hidden
                && definition.ID != ItemXmlConstants.IPAddressesPropertyID
                && definition.ID != ItemXmlConstants.StatusPropertyID)
            {
                throw new ArgumentException(string.Format("Could not parse the property named '{0}'. The sysattr cannot be zero unless the visible='false'", definition.ID));
            }

            return definition;
        }

        /// <summary>
        /// Parses a list of properties in a given table.
        /// </summary>
        /// <param name="parentElement">Table element.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>A list of property definitions.</returns>
        private List<PropertyDefinition> ParseProperties(XElement parentElement, string sysexpert, Dictionary<string, string> constLookupTable, string itemId)
        {
            // Xml file is flat (no group, etc)
            int runningDefaultOrder = int.MaxValue;
            return parentElement.Descendants()
                .Where(propertyElement => ElementMatchesDefinitionName(propertyElement, "property"))
                .Select(propertyElement => ParseSingleProperty(propertyElement, sysexpert, constLookupTable, ref runningDefaultOrder, itemId))
                .ToList();
        }

        /// <summary>
        /// Maps a string into a visibility enum value.
        /// </summary>
        /// <param name="visibleStr">A string of always, true, false, or null.</param>
        /// <returns>A visiblity enumeration.</returns>
        internal static PropertyVisibility ParseVisibility(string visibleStr)
        {
            switch (visibleStr)
            {
                case "always":
                    return PropertyVisibility.AlwaysVisible;
                case null:
                case "true":
                    return PropertyVisibility.Visible;
                case "false":
                    return PropertyVisibility.Hidden;
                default:
                    return PropertyVisibility.Hidden;
            }
        }

        /// <summary>
        /// Maps a xml string value into a valid type casting enum value.
        /// </summary>
        /// <param name="typeAttr">Attribute that contains a string of type: string, bool, int, uint, double, guid, timestamp.</param>
        /// <returns>The appropriate PropertyType</returns>
        private PropertyType ParseType(XAttribute typeAttr)
        {
            string typeStr = (string)typeAttr;
            switch (typeStr)
            {
                case null: return default(PropertyType);
                case "string": return PropertyType.String;
                case "bool": return PropertyType.Bool;
                case "int": return PropertyType.Int32;
                case "uint": return PropertyType.UInt32;
                case "double": return PropertyType.Double;
                case "guid": return PropertyType.Guid;
                case "timestamp": return PropertyType.Timestamp;
                default: throw new ArgumentException("Invalid property type: " + typeStr);
            }
        }

        /// <summary>
        /// Parses any Range Info definitions for a property.
        /// </summary>
        /// <param name="propertyElement">parent property element</param>
        /// <returns>A range info object if one is present, or null.</returns>
        private RangeInfo ParseRangeInfo(XElement propertyElement)
        {
            // At most, there is one range info element
            foreach (XElement rangeInfoElement in SupportedItemElements(propertyElement))
            {
                string localName = rangeInfoElement.Name.LocalName;
                if (localName == "bitsetoptions")
                {
                    return new BitsetRangeInfo
                    {
                        SysAttr = (AttributeTag)(int)rangeInfoElement.Attribute("sysattr"),
                        Index = Optional<int>(rangeInfoElement.Attribute("index"), 0)
                    };
                }
                else if (localName == "stringlistoptions")
                {
                    return new DelimitedListRangeInfo
                    {
                        SysAttr = (AttributeTag)(int)rangeInfoElement.Attribute("sysattr"),
                        Index = Optional<int>(rangeInfoElement.Attribute("index"), 0),
                        Separators = (string)rangeInfoElement.Attribute("separator")
                    };
                }
                else if (localName == "arrayoptions")
                {
                    return new AttributeListRangeInfo
                    {
                        SysAttr = (AttributeTag)(int)rangeInfoElement.Attribute("sysattr"),
                        Count = (AttributeTag)Optional<int>(rangeInfoElement.Attribute("count"), (int)AttributeTag.None)
                    };
                }
                else if (localName == "constoptions")
                {
                    IEnumerable<XElement> optionElements = rangeInfoElement.Elements()
                        .Where(optionElement => ElementMatchesDefinitionName(optionElement, "option"));

                    return new ConstOptionsRangeInfo
                    {
                        Options = optionElements.Select(optionElement => (string)optionElement.Attribute("value")).ToList()
                    };
                }
                else if (localName == "minmaxrange")
                {
                    return new MinMaxRangeInfo
                    {
                        MinTag = (AttributeTag)Optional<int>(rangeInfoElement.Attribute("minattr"), (int)AttributeTag.None),
                        MaxTag = (AttributeTag)Optional<int>(rangeInfoElement.Attribute("maxattr"), (int)AttributeTag.None),
                        MinValue = Optional<double>(rangeInfoElement.Attribute("min"), double.NaN),
                        MaxValue = Optional<double>(rangeInfoElement.Attribute("max"), double.NaN),
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Parses any Format Info definitions for a property.
        /// </summary>
        /// <param name="propertyElement">parent property element</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>A format info object if one is present, or null.</returns>
        private FormatInfo ParseFormatInfo(XElement propertyElement, Dictionary<string, string> constLookupTable)
        {
            ChoiceOptionList maps = new ChoiceOptionList();
            ScaleInfo scale = null;

            IEnumerable<XElement> mappingElements = SupportedItemElements(propertyElement);
            foreach (XElement mappingElement in mappingElements)
            {
                string localName = mappingElement.Name.LocalName;
                if (localName == "map")
                {
                    ChoiceOption option = new ChoiceOption
                    {
                        Value = (string)mappingElement.Attribute("value"),
                        Caption = GetCaptionString(mappingElement.Attribute("caption"), constLookupTable)
                    };
                    maps.Add(option);
                }
                else if (localName == "linearscale"
                        && scale == null)
                {
                    scale = new LinearScale
                    {
                        Slope = Optional<double>(mappingElement.Attribute("slope"), 1),
                        Offset = Optional<double>(mappingElement.Attribute("offset"), 0),
                    };
                }
            }

            foreach (XElement mappingElement in mappingElements)
            {
                string localName = mappingElement.Name.LocalName;
                if (localName == "numberformat")
                {
                    return new NumberFormatInfo(maps, scale)
                    {
                        Units = GetCaptionString(mappingElement.Attribute("units"), constLookupTable),
                        Width = Optional<int>(mappingElement.Attribute("width"), -1),
                        Padding = Optional<int>(mappingElement.Attribute("padding"), -1),
                        Precision = Optional<int>(mappingElement.Attribute("precision"), -1)
                    };
                }
                else if (localName == "byteformat")
                {
                    return new ByteFormatInfo(maps, scale)
                    {
                        OriginalUnits = (string)mappingElement.Attribute("sourceunits")
                    };
                }
                else if (localName == "multilinestring")
                {
                    return MultilineFormatInfo.Instance;
                }
            }

            if (maps.Count() <= 0 && scale == null)
            {
                return null;
            }

            return new MappingFormatInfo(maps, scale);
        }

        /// <summary>
        /// Parses a list of command definition and all shared commands in a particular parent element.
        /// </summary>
        /// <param name="parentElement">Item, group or other parent element.</param>
        /// <param name="sysexpert">SysExpert App Helper name.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="itemId">Unique Item Identifier.</param>
        /// <returns>A list of populated CommandDefinitions.</returns>
        private List<CommandDefinition> ParseCommands(XElement parentElement, string sysexpert, Dictionary<string, string> constLookupTable, string itemId)
        {
            List<CommandDefinition> commands = ParseCommandDefinitions(parentElement, sysexpert, constLookupTable, itemId);
            commands.AddRange(ParseSharedCommands(parentElement, sysexpert, constLookupTable, itemId));

            return commands;
        }

        /// <summary>
        /// Parses a list of command definitions in a particular parent element.
        /// </summary>
        /// <param name="parentElement">Item, group or other parent element.</param>
        /// <param name="sysexpert">SysExpert App Helper name.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="itemId">Unique Item Identifier.</param>
        /// <returns>A list of populated CommandDefinitions.</returns>
        private List<CommandDefinition> ParseCommandDefinitions(XElement parentElement, string sysexpert, Dictionary<string, string> constLookupTable, string itemId)
        {
            // Xml file is flat (no group, etc)
            return parentElement.Elements()
                .Where(commandElement => ElementMatchesDefinitionName(commandElement, "command") &&
                                          IsSupportedAction(commandElement))
                .Select(commandElement => new CommandDefinition
                {
                    ID = (string)commandElement.Attribute("id"),
                    ItemID = itemId ?? (string)commandElement.Attribute("itemid"),
                    Caption = GetCommandCaption(commandElement, constLookupTable),
                    Description = GetCaptionString(commandElement.Attribute("description"), constLookupTable),
                    SysExpert = sysexpert,
                    Weight = Optional<int>(commandElement.Attribute("weight"), 0),
                    Order = Optional<int>(commandElement.Attribute("order"), 0),
                    Action = ParseAction(commandElement, constLookupTable, false),
                    RunAsDefault = Optional<bool>(commandElement.Attribute("runasdefault"), false),
                    IsVisible = Optional<bool>(commandElement.Attribute("visible"), true),
                    IsEnabled = Optional<bool>(commandElement.Attribute("enable"), true),
                })
                .ToList();
        }

        /// <summary>
        /// Parses a list of shared commands in a particular parent element.
        /// </summary>
        /// <param name="parentElement">Item, group or other parent element.</param>
        /// <param name="sysexpert">SysExpert App Helper name.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="itemId">Unique Item Identifier.</param>
        /// <returns>A list of populated CommandDefinitions.</returns>
        private List<CommandDefinition> ParseSharedCommands(XElement parentElement, string sysexpert, Dictionary<string, string> constLookupTable, string itemId)
        {
            List<CommandDefinition> commands = new List<CommandDefinition>();
            if (!HasSharedCommandTemplates)
            {
                return commands;
            }

            // Xml file is flat (no group, etc)
            foreach (XElement sharedElement in SupportedSharedElements(parentElement))
            {
                if (ElementMatchesSharedName(sharedElement, "sharedcommand") &&
                    sharedElement.Attribute("id") != null &&
                    sharedElement.Attribute("template") != null)
                {
                    string templateId = (string)sharedElement.Attribute("template");
                    string versionString = (string)sharedElement.Attribute("version");
                    string minVersionString = (string)sharedElement.Attribute("minversion");
                    string maxVersionString = (string)sharedElement.Attribute("maxversion");

                    bool hasVersionAttribute = !string.IsNullOrEmpty(versionString);
                    bool hasMinVersionAttribute = !string.IsNullOrEmpty(minVersionString);
                    bool hasMaxVersionAttribute = !string.IsNullOrEmpty(maxVersionString);

                    CommandTemplate template = null;
                    try
                    {
                        lock (_sharedCommandTemplatesLock)
                        {
                            if (!hasVersionAttribute && !hasMinVersionAttribute && !hasMaxVersionAttribute)
                            {
                                template = _sharedCommandTemplates.GetMaxVersion(templateId);
                            }
                            else if (hasVersionAttribute && !hasMinVersionAttribute && !hasMaxVersionAttribute)
                            {
                                template = _sharedCommandTemplates.GetVersion(templateId, new CustomVersion(versionString));
                            }
                            else if (!hasVersionAttribute && hasMinVersionAttribute && !hasMaxVersionAttribute)
                            {
                                template = _sharedCommandTemplates.GetGreaterThanOrEqualVersion(templateId, new CustomVersion(minVersionString));
                            }
                            else if (!hasVersionAttribute && !hasMinVersionAttribute && hasMaxVersionAttribute)
                            {
                                template = _sharedCommandTemplates.GetLessThanOrEqualVersion(templateId, new CustomVersion(maxVersionString));
                            }
                            else if (!hasVersionAttribute && hasMinVersionAttribute && hasMaxVersionAttribute)
                            {
                                template = _sharedCommandTemplates.GetVersionWithin(templateId, new CustomVersion(minVersionString), new CustomVersion(maxVersionString));
                            }
                        }

                        if (template != null)
                        {
                            CommandDefinition command = CreateCommandDefinitionFromTemplate(sharedElement, sysexpert, constLookupTable, itemId, template);
                            commands.Add(command);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // If we can't parse one shared command we don't want to
                        // fail, we just want to skip the invalid one
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return commands;
        }

        /// <summary>
        /// Parses an xml element of a shared command definition and builds a valid command.
        /// </summary>
        /// <param name="sharedCommand">Shared Command Xml Element.</param>
        /// <param name="sysexpert">SysExpert name.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="itemId">Item ID.</param>
        /// <param name="commandTemplate">Action for which the shared command is based.</param>
        /// <returns>A valid CommandDefinition.</returns>
        private CommandDefinition CreateCommandDefinitionFromTemplate(XElement sharedCommand, string sysexpert, Dictionary<string, string> constLookupTable, string itemId, CommandTemplate commandTemplate)
        {
            string caption = GetCommandCaption(sharedCommand, constLookupTable);
            if (string.IsNullOrEmpty(caption))
            {
                caption = commandTemplate.Caption;
            }

            string description = GetCaptionString(sharedCommand.Attribute("description"), constLookupTable);
            if (string.IsNullOrEmpty(description))
            {
                description = commandTemplate.Description;
            }

            CommandAction action = null;
            Dictionary<string, ArgSegmentDefinition> argSegments = ParseParameters(sharedCommand, constLookupTable, true, false);

            List<ArgSegmentDefinition> templateSegments = new List<ArgSegmentDefinition>();
            foreach (ArgSegmentDefinition segment in commandTemplate.Action.ArgumentSegments)
            {
                if (segment is TemplateArgSegment)
                {
                    ArgSegmentDefinition realSegment;
                    if (argSegments.TryGetValue(segment.Name, out realSegment))
                    {
                        TemplateArgSegment templateArgSegment = (TemplateArgSegment)segment;
                        string prefix = templateArgSegment.Prefix;
                        if (!string.IsNullOrEmpty(prefix))
                        {
                            templateSegments.Add(new StringArgSegment() { Value = prefix });
                        }

                        templateSegments.Add(realSegment);

                        string suffix = templateArgSegment.Suffix;
                        if (!string.IsNullOrEmpty(suffix))
                        {
                            templateSegments.Add(new StringArgSegment() { Value = suffix });
                        }
                    }
                }
                else
                {
                    templateSegments.Add(segment);
                }
            }

            if (commandTemplate.Action is BrowseAction)
            {
                action = new BrowseAction(templateSegments);
            }
            else if (commandTemplate.Action is LaunchAction)
            {
                action = new LaunchAction(((LaunchAction)commandTemplate.Action).AppID, templateSegments, _launchStrategy);
            }

            return new CommandDefinition
            {
                ID = (string)sharedCommand.Attribute("id") ?? commandTemplate.ID,
                ItemID = itemId ?? (string)sharedCommand.Attribute("itemid"),
                Caption = caption,
                Description = description,
                SysExpert = sysexpert,
                Weight = Optional<int>(sharedCommand.Attribute("weight"), 0),
                Order = Optional<int>(sharedCommand.Attribute("order"), 0),
                Action = action,
                RunAsDefault = Optional<bool>(sharedCommand.Attribute("runasdefault"), false),
                IsVisible = Optional<bool>(sharedCommand.Attribute("visible"), true),
                IsEnabled = Optional<bool>(sharedCommand.Attribute("enable"), true),
            };
        }

        /// <summary>
        /// Looks for a valid element within a command element, and uses its caption attribute as the command caption.
        /// </summary>
        /// <param name="commandElement">Command Element.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>A command caption.</returns>
        private string GetCommandCaption(XElement commandElement, Dictionary<string, string> constLookupTable)
        {
            string caption = GetCaptionString(commandElement.Attribute("caption"), constLookupTable);
            if (!string.IsNullOrEmpty(caption))
            {
                return caption;
            }

            // For commands, make sure the caption is always populated
            string id = (string)commandElement.Attribute("id");
            if (id == ItemXmlConstants.DiagnosticResetCommandID)
            {
                return UixmlStringLibrary.ResetButtonText;
            }

            if (id == ItemXmlConstants.DiagnosticSelfTestCommandID)
            {
                return UixmlStringLibrary.SelfTestButtonText;
            }

            return string.Empty;
        }

        /// <summary>
        /// If present, returns the only and first rules element in an item element.
        /// </summary>
        /// <param name="itemElement">Item XML Element.</param>
        /// <returns>A rules element, or null.</returns>
        private XElement GetRulesElementIfExists(XElement itemElement)
        {
            try
            {
                XElement rulesElement = itemElement.Descendants("rules").Single();
                if (InKnownNamespace(rulesElement, _knownItemNamespaces))
                {
                    return rulesElement;
                }
            }
            catch (InvalidOperationException)
            {
            }

            return null;
        }

        /// <summary>
        /// Parses a rules element attribute that specifies delayed tags.
        /// </summary>
        /// <param name="rulesElement">Starting element.</param>
        /// <returns>List of tags.</returns>
        private List<AttributeTag> ParseRulesForDelayedTags(XElement rulesElement)
        {
            List<AttributeTag> delayedRuleTags = new List<AttributeTag>();
            if (rulesElement != null)
            {
                string delayedtags = Optional<string>(rulesElement.Attribute("delayedtags"), string.Empty);
                foreach (string itemString in delayedtags.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int id;
                    if (int.TryParse(itemString, out id))
                    {
                        delayedRuleTags.Add(new AttributeTag(id));
                    }
                }
            }

            return delayedRuleTags;
        }

        /// <summary>
        /// Parses a list of conditions and effects represented as rules from a state machine.
        /// </summary>
        /// <param name="parentElement">Element that contains rules.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>A list of rules.</returns>
        private List<Rule> ParseRules(XElement parentElement, Dictionary<string, string> constLookupTable, string itemId)
        {
            List<Rule> rules = new List<Rule>();

            if (parentElement == null)
            {
                return rules;
            }

            foreach (XElement element in parentElement.Elements())
            {
                List<Case> cases = null;

                if (ElementMatchesDefinitionName(element, "if")
                    && !element.HasAttributes)
                {
                    cases = ParseIf(element, constLookupTable, itemId);
                }
                else if (ElementMatchesDefinitionName(element, "switch")
                    && !element.HasAttributes)
                {
                    cases = ParseCases(element, constLookupTable, itemId);
                }
                else if (ElementMatchesDefinitionName(element, "switch")
                    && element.Attributes().Count() == 1
                    && element.Attribute("sysattr") != null)
                {
                    cases = ParseSysApiCases(element, constLookupTable, (AttributeTag)(int)element.Attribute("sysattr"), itemId);
                }

                if (cases != null)
                {
                    rules.Add(new Rule { Cases = cases });
                }
            }

            return rules;
        }

        /// <summary>
        /// Reads a logic condition from a parent element.
        /// </summary>
        /// <param name="conditionElements">Condition element.</param>
        /// <returns>A logic expression.</returns>
        private LogicElement ParseCondition(IEnumerable<XElement> conditionElements)
        {
            try
            {
                XElement conditionElement = conditionElements.Single();
                if (!ElementMatchesDefinitionName(conditionElement, "condition"))
                {
                    return null;
                }

                return ParseLogicElement(conditionElement.Elements().Single());
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Parses out an if statement.
        /// </summary>
        /// <param name="parentElement">Element that contains if element.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>A single case.</returns>
        private List<Case> ParseIf(XElement parentElement, Dictionary<string, string> constLookupTable, string itemId)
        {
            LogicElement condition = this.ParseCondition(parentElement.Elements("condition"));
            if (condition == null)
            {
                return null;
            }

            return new List<Case>
            {
                new Case
                {
                    Condition = condition,
                    Actions = this.ParseRuleActions(parentElement, constLookupTable, itemId),
                    SubRules = this.ParseRules(parentElement, constLookupTable, itemId)
                }
            };
        }

        /// <summary>
        /// Parses a switch statement.
        /// </summary>
        /// <param name="parentElement">Element that contains cases.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>A list of cases.</returns>
        private List<Case> ParseCases(XElement parentElement, Dictionary<string, string> constLookupTable, string itemId)
        {
            List<Case> cases = new List<Case>();

            bool reachedDefault = false;
            foreach (XElement element in parentElement.Elements())
            {
                if (reachedDefault)
                {
                    break;
                }

                if (element.HasAttributes)
                {
                    return null;
                }

                if (ElementMatchesDefinitionName(element, "case"))
                {
                    LogicElement condition = this.ParseCondition(element.Elements("condition"));

                    if (condition == null)
                    {
                        return null;
                    }

                    cases.Add(new Case
                    {
                        Condition = condition,
                        Actions = this.ParseRuleActions(element, constLookupTable, itemId),
                        SubRules = this.ParseRules(element, constLookupTable, itemId)
                    });
                }
                else if (ElementMatchesDefinitionName(element, "default"))
                {
                    reachedDefault = true;

                    if (element.Element("condition") != null)
                    {
                        return null;
                    }

                    cases.Add(new Case
                    {
                        Condition = null,
                        Actions = this.ParseRuleActions(element, constLookupTable, itemId),
                        SubRules = this.ParseRules(element, constLookupTable, itemId)
                    });
                }
                else
                {
                    return null;
                }
            }

            return cases;
        }

        /// <summary>
        /// Parses a switch statement.
        /// </summary>
        /// <param name="parentElement">Element that contains cases.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="sysattr">Attribute Tag</param>
        /// <returns>A list of viable cases as expressed by a UIXML attribute-based rule.</returns>
        private List<Case> ParseSysApiCases(XElement parentElement, Dictionary<string, string> constLookupTable, AttributeTag sysattr, string itemId)
        {
            List<Case> cases = new List<Case>();

            bool reachedDefault = false;
            foreach (XElement element in parentElement.Elements())
            {
                if (reachedDefault)
                {
                    break;
                }

                if (ElementMatchesDefinitionName(element, "case"))
                {
                    if (element.Attribute("value") == null)
                    {
                        return null;
                    }

                    if (element.Element("condition") != null)
                    {
                        return null;
                    }

                    cases.Add(new Case
                    {
                        Condition = new EqElement
                        {
                            SysAttr = sysattr,
                            ExpectedValue = (string)element.Attribute("value"),
                        },
                        Actions = this.ParseRuleActions(element, constLookupTable, itemId),
                        SubRules = this.ParseRules(element, constLookupTable, itemId)
                    });
                }
                else if (ElementMatchesDefinitionName(element, "default"))
                {
                    reachedDefault = true;

                    if (element.HasAttributes)
                    {
                        return null;
                    }

                    if (element.Element("condition") != null)
                    {
                        return null;
                    }

                    cases.Add(new Case
                    {
                        Condition = null,
                        Actions = this.ParseRuleActions(element, constLookupTable, itemId),
                        SubRules = this.ParseRules(element, constLookupTable, itemId)
                    });
                }
                else
                {
                    return null;
                }
            }

            return cases;
        }

        /// <summary>
        /// Parses out state machine operations.
        /// </summary>
        /// <param name="parentElement">Element that contains operations.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="itemId">Unique Item Identifier.</param>
        /// <returns>A case action.</returns>
        private List<CaseAction> ParseRuleActions(XElement parentElement, Dictionary<string, string> constLookupTable, string itemId)
        {
            List<CaseAction> actions = new List<CaseAction>();

            foreach (XElement element in parentElement.Elements())
            {
                CaseAction action = new CaseAction();
                string parsedId = itemId + "." + (string)element.Attribute("id");
                if (ElementMatchesDefinitionName(element, "setprop"))
                {
                    action.ID = (string)element.Attribute("parsedid");
                    if (string.IsNullOrEmpty(action.ID))
                    {
                        action.ID = "p:" + parsedId;
                    }
                }
                else if (ElementMatchesDefinitionName(element, "setmsg"))
                {
                    action.ID = (string)element.Attribute("parsedid");
                    if (string.IsNullOrEmpty(action.ID))
                    {
                        action.ID = "m:" + parsedId;
                    }
                }
                else if (ElementMatchesDefinitionName(element, "setcmd"))
                {
                    action.ID = (string)element.Attribute("parsedid");
                    if (string.IsNullOrEmpty(action.ID))
                    {
                        action.ID = "c:" + parsedId;
                    }
                }
                else
                {
                    continue;
                }

                if (!action.ID.Contains(".."))
                {
                    foreach (XAttribute attribute in element.Attributes())
                    {
                        if (attribute.Name == "visible")
                        {
                            action.Changes[ChangeType.Visible] = attribute.Value;
                        }
                        else if (attribute.Name == "enable")
                        {
                            action.Changes[ChangeType.IsEnabled] = attribute.Value;
                        }
                        else if (attribute.Name == "writable")
                        {
                            action.Changes[ChangeType.Writable] = attribute.Value;
                        }
                        else if (attribute.Name == "caption")
                        {
                            action.Changes[ChangeType.Caption] = GetCaptionString(attribute.Value, constLookupTable);
                        }
                        else if (attribute.Name == "severity")
                        {
                            action.Changes[ChangeType.Severity] = attribute.Value;
                        }
                        else if (attribute.Name == "text")
                        {
                            action.Changes[ChangeType.Caption] = GetCaptionString(attribute.Value, constLookupTable);
                        }
                    }

                    if (ElementMatchesDefinitionName(element, "setmsg") && element.Attribute("text") == null && !string.IsNullOrWhiteSpace(element.Value))
                    {
                        action.Changes[ChangeType.Caption] = GetCaptionString(element.Value, constLookupTable);
                    }

                    actions.Add(action);
                }
            }

            return actions;
        }

        /// <summary>
        /// Parses a list of messages under a give parent element.
        /// </summary>
        /// <param name="parentElement">Element that may contain messages.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="itemId">Unique Item Identifier.</param>
        /// <returns>A list of item definition messages.</returns>
        private List<MessageDefinition> ParseMessages(XElement parentElement, Dictionary<string, string> constLookupTable, string itemId)
        {
            // Xml file is flat (no group, etc)
            return parentElement.Elements()
                .Where(messageElement => ElementMatchesDefinitionName(messageElement, "message"))
                .Select(messageElement => new MessageDefinition
                {
                    ID = (string)messageElement.Attribute("id"),
                    ItemID = itemId ?? (string)messageElement.Attribute("itemid"),
                    Message = GetCaptionString(messageElement.Value, constLookupTable),
                    Weight = Optional<int>(messageElement.Attribute("weight"), 0),
                    Order = Optional<int>(messageElement.Attribute("order"), 0),
                    Severity = ParseSeverity((string)messageElement.Attribute("severity")),
                    IsVisible = Optional<bool>(messageElement.Attribute("visible"), true)
                })
                .ToList();
        }

        /// <summary>
        /// Maps a xml string value into a valid message severity type.
        /// </summary>
        /// <param name="severityStr">Attribute that contains a string of severity: Information, Warning, Error,</param>
        /// <returns>The appropriate message severity.</returns>
        internal static MessageSeverity ParseSeverity(string severityStr)
        {
            switch (severityStr)
            {
                case "info": return MessageSeverity.Information;
                case "warning": return MessageSeverity.Warning;
                case "error": return MessageSeverity.Error;
                default: return MessageSeverity.Information;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the following element is a supported action.
        /// </summary>
        /// <param name="commandElement">Command Element.</param>
        /// <returns>A value indicating the availability of a command.</returns>
        private bool IsSupportedAction(XElement commandElement)
        {
            string id = (string)commandElement.Attribute("id");

            // If on the blacklist, we don't support it.
            if (_blackListedActionIds.Contains(id))
            {
                return false;
            }

            // If this is a reset button or eraseFirmware command, it's supported.
            if (id == ItemXmlConstants.DiagnosticResetCommandID ||
                id == ItemXmlConstants.DiagnosticSelfTestCommandID ||
                id == ItemXmlConstants.EraseFirmwareCommandID ||
                id == ItemXmlConstants.UpdateFirmwareCommandID ||
                id == ItemXmlConstants.ChangeCalPasswordCommandID ||
                id == ItemXmlConstants.DiagnosticSelfCalCommandID)
            {
                return true;
            }

            // Otherwise, is it a self-contained action, like browse or launch?
            foreach (XElement child in SupportedItemElements(commandElement))
            {
                if (child.Name.LocalName == "browse")
                {
                    return true;
                }

                if (child.Name.LocalName == "launch")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Parses an action to browse or launch.
        /// </summary>
        /// <param name="commandElement">Element to be parsed.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="allowTemplateParams">if set to <c>true</c> [allow template parameters].</param>
        /// <returns>A command action.</returns>
        private CommandAction ParseAction(XElement commandElement, Dictionary<string, string> constLookupTable, bool allowTemplateParams)
        {
            foreach (XElement child in SupportedItemElements(commandElement))
            {
                if (child.Name.LocalName == "browse")
                {
                    return ParseBrowseAction(child, constLookupTable, allowTemplateParams);
                }

                if (child.Name.LocalName == "launch")
                {
                    return ParseLaunchAction(child, constLookupTable, allowTemplateParams);
                }
            }

            return null;
        }

        /// <summary>
        /// Parses a browse element into an action for visiting a URL.
        /// </summary>
        /// <param name="browseElement">Browse element.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="allowTemplateParams">if set to <c>true</c> [allow template parameters].</param>
        /// <returns>A valid browse action.</returns>
        private BrowseAction ParseBrowseAction(XElement browseElement, Dictionary<string, string> constLookupTable, bool allowTemplateParams)
        {
            Dictionary<string, ArgSegmentDefinition> arguments = ParseParameters(browseElement, constLookupTable, false, allowTemplateParams);
            string routeUrl = (string)browseElement.Attribute("url");
            List<ArgSegmentDefinition> urls = CreateCommandComponents(routeUrl, arguments, constLookupTable);
            return new BrowseAction(urls);
        }

        /// <summary>
        /// Parses a launch element into an action for launching another app with command line arguments.
        /// </summary>
        /// <param name="launchElement">Launch element.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="allowTemplateParams">if set to <c>true</c> [allow template parameters].</param>
        /// <returns>A valid launch action.</returns>
        private LaunchAction ParseLaunchAction(XElement launchElement, Dictionary<string, string> constLookupTable, bool allowTemplateParams)
        {
            Dictionary<string, ArgSegmentDefinition> argSegments = ParseParameters(launchElement, constLookupTable, true, allowTemplateParams);

            string routeArgs = (string)launchElement.Attribute("args");
            List<ArgSegmentDefinition> parsedArgs = CreateCommandComponents(routeArgs, argSegments, constLookupTable);

            return new LaunchAction((string)launchElement.Attribute("appid"), parsedArgs, _launchStrategy);
        }

        /// <summary>
        /// Parses a list of parameters for commands.
        /// </summary>
        /// <param name="actionElement">Element that contains params.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <param name="allowRegisteredParams">Indicates whether to allow substitution of regparam xml elements with valid registered cmd params.</param>
        /// <param name="allowTemplateParams">Indicates whether to allow substitution of templateparam xml elements with valid template cmd params.</param>
        /// <returns>A dictionary of parameters by name.</returns>
        private Dictionary<string, ArgSegmentDefinition> ParseParameters(XElement actionElement, Dictionary<string, string> constLookupTable, bool allowRegisteredParams, bool allowTemplateParams)
        {
            Dictionary<string, ArgSegmentDefinition> arguments = new Dictionary<string, ArgSegmentDefinition>();

            // Parse out the supported commands from xml
            foreach (XElement parameterElement in SupportedItemElements(actionElement))
            {
                string name = (string)parameterElement.Attribute("name");
                if (string.IsNullOrWhiteSpace(name))
                {
                    continue;
                }

                if (parameterElement.Name.LocalName == "param" && parameterElement.Attribute("sysattr") != null)
                {
                    arguments[name] = new SysApiArgSegment
                    {
                        Name = name,
                        SysAttr = (AttributeTag)Optional<int>(parameterElement.Attribute("sysattr"), (int)AttributeTag.None),
                        PropertySysExpert = (string)parameterElement.Attribute("sysexpert"),
                        Index = Optional<int>(parameterElement.Attribute("index"), 0),
                        Formatter = ParseFormatInfo(parameterElement, constLookupTable)
                    };
                }
                else if (allowRegisteredParams && parameterElement.Name.LocalName == "regparam")
                {
                    arguments[name] = new RegisteredArgSegment(_launchStrategy) { Name = name };
                }
                else if (allowTemplateParams && parameterElement.Name.LocalName == "templateparam")
                {
                    arguments[name] = new TemplateArgSegment
                    {
                        Name = name,
                        Prefix = (string)parameterElement.Attribute("prefix"),
                        Suffix = (string)parameterElement.Attribute("suffix")
                    };
                }
            }

            return arguments;
        }

        /// <summary>
        /// Creates a valid url from a given uxml query or path segment.
        /// </summary>
        /// <param name="path">Browser Url or Launch Args.</param>
        /// <param name="parameters">A key value pair of named attribute tags.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>A valid url.</returns>
        private List<ArgSegmentDefinition> CreateCommandComponents(string path, Dictionary<string, ArgSegmentDefinition> parameters, Dictionary<string, string> constLookupTable)
        {
            // parameters already have formatters
            List<ArgSegmentDefinition> definitions = new List<ArgSegmentDefinition>();
            if (string.IsNullOrEmpty(path))
            {
                return definitions;
            }

            int i = 0;
            while (i < path.Length)
            {
                // Try to replace a named argument
                int nextStartBrace = path.IndexOf("{", i);

                if (nextStartBrace == -1)
                {
                    definitions.Add(new StringArgSegment { Value = path.Substring(i) });
                    break;
                }

                if (nextStartBrace == i)
                {
                    int nextEndBrace = path.IndexOf('}', i);
                    if (nextEndBrace == -1)
                    {
                        definitions.Add(new StringArgSegment { Value = path.Substring(i) });
                        break;
                    }

                    string name = path.Substring(i + 1, nextEndBrace - i - 1);
                    ArgSegmentDefinition parameter;

                    // If its a variable and not a constant
                    if (parameters.TryGetValue(name, out parameter))
                    {
                        definitions.Add(parameter);
                        i = nextEndBrace + 1;
                    }
                    else
                    {
                        string stringConst;
                        if (constLookupTable.TryGetValue(name, out stringConst))
                        {
                            definitions.Add(new StringArgSegment { Value = stringConst });
                            i = nextEndBrace + 1;
                        }
                        else
                        {
                            // The value was not a parameter or a const, so add the open and close
                            // bracket as a string and continue to try to substitute parameters.
                            int secondNextStartBrace = path.IndexOf('{', i + 1);
                            int endIndex = (secondNextStartBrace != -1 && secondNextStartBrace < nextEndBrace) ?
                                            secondNextStartBrace :
                                            nextEndBrace + 1;
                            definitions.Add(new StringArgSegment { Value = path.Substring(i, endIndex - i) });
                            i = endIndex;
                        }
                    }
                }
                else
                {
                    // We have a string before the next argument, process it and add it.
                    definitions.Add(new StringArgSegment { Value = path.Substring(i, nextStartBrace - i) });
                    i = nextStartBrace;
                }
            }

            return definitions;
        }

        /// <summary>
        /// Gets a string representing a caption from the possible literal value or const table.
        /// </summary>
        /// <param name="value">A literal caption, or possibly a constant substitution string.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>A literal caption.</returns>
        private static string GetCaptionString(string value, Dictionary<string, string> constLookupTable)
        {
            if (!string.IsNullOrEmpty(value)
                && value.StartsWith("{")
                && value.EndsWith("}"))
            {
                string name = value.Substring(1, value.Length - 2);
                string tableString = null;
                if (constLookupTable.TryGetValue(name, out tableString))
                {
                    return tableString;
                }
            }

            return value;
        }

        /// <summary>
        /// Gets a string representing a caption from the possible literal value or const table.
        /// </summary>
        /// <param name="attribute">Xml Attribute.</param>
        /// <param name="constLookupTable">String lookup table for any {strconstants}.</param>
        /// <returns>A literal caption.</returns>
        private static string GetCaptionString(XAttribute attribute, Dictionary<string, string> constLookupTable)
        {
            return GetCaptionString((string)attribute, constLookupTable);
        }

        /// <summary>
        /// Optionally supplies a convertable value.
        /// </summary>
        /// <typeparam name="T">Output type.</typeparam>
        /// <param name="xmlAttribute">Xml Attribute.</param>
        /// <param name="defaultValue">Default Output Value.</param>
        /// <returns>An optional convertable value.</returns>
        private static T Optional<T>(XAttribute xmlAttribute, T defaultValue)
              where T : IConvertible
        {
            if (xmlAttribute == null || xmlAttribute.Value == null)
            {
                return defaultValue;
            }

            return (T)Convert.ChangeType(xmlAttribute.Value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
