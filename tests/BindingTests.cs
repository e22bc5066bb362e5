/*
 * Tests how an item manager loads binding files from a folder and binds a device's property bag to
 * each item whose filter holds for it. BoundFolder writes every binding next to a definition whose
 * only group is captioned with the item's name. Manager loads the bindings and waits for the
 * callback. Bound binds a bag, loads its merged definition and returns the sorted captions, so
 * each assertion reads as the set of items bound. Bindings must be loaded before Bind is called,
 * and Bind must succeed before a definition is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.SystemApi;
using Xunit;

namespace NationalInstruments.Internal.Uixml.Tests
{
    public class BindingTests
    {
        // Each binding gets a definition whose group caption is the binding's name, so the merged
        // definition tells which items a device was bound to.
        private static string BoundFolder(params string[] nameThenBinding)
        {
            var files = new List<string>();
            // Steps by two over name and binding pairs; an odd-length argument list would read
            // past the end at i + 1. For example ("a", "<binding/>") writes a.binding.xml and
            // a.def.xml.
            for (int i = 0; i < nameThenBinding.Length; i += 2)
            {
                string name = nameThenBinding[i];
                files.AddRange(new[] { name + ".binding.xml", nameThenBinding[i + 1] });
                // The name is pasted unescaped into the XML attributes, so it must be valid
                // attribute text.
                files.AddRange(new[] { name + ".def.xml", "<item><group id='" + name + "' caption='" + name + "' /></item>" });
            }

            return Uixml.Folder(files.ToArray());
        }

        private static string Bound(XmlItemManager manager, PropertyBag bag)
        {
            bool changed;
            // A failed bind yields the empty string, which is the same text an empty caption list
            // would join to.
            if (!manager.Bind(bag, out changed))
            {
                return string.Empty;
            }

            XmlLoadResult result;
            // Sorting the captions makes the result independent of the order in which the
            // definitions are merged.
            return string.Join(",", Uixml.LoadDefinition(manager, bag, out result).PropertyGroups.Select(group => group.Caption).OrderBy(name => name));
        }

        private static XmlItemManager Manager(string folder)
        {
            var manager = new XmlItemManager(null, new FileSystemXmlRetrievalStrategy(folder), null);
            // Success is required here; a later load on the same manager reports AlreadyLoaded
            // instead.
            Assert.Equal(XmlLoadResult.Success, Uixml.Wait(done => manager.BeginLoadBindings(done, null)));
            return manager;
        }

        [Fact]
        public void BindsEachItemWhoseFilterHoldsForTheBag()
        {
            var manager = Manager(BoundFolder(
                "expert", "<binding sysexpert='drv' />",
                "logic", "<binding><and><eq sysattr='2000' value='7' /><not><has sysattr='2001' /></not></and></binding>",
                "either", "<binding><or><has sysattr='2002' /><eq sysattr='12' value='X' /></or></binding>",
                "both", "<binding sysexpert='drv'><has sysattr='2002' /></binding>"));

            // Driver drv matches expert. 2000 is 7 and 2001 is absent, so logic holds. The model
            // name "X" satisfies the eq on attribute 12, so either holds. Attribute 2002 is
            // missing, so both fails.
            Assert.Equal("either,expert,logic", Bound(manager, Uixml.Device("drv", 2000, 7u, AttributeTag.ModelName, "X")));
            // 2000 is 8, so the eq fails, and 2001 is present, so logic fails twice over. Only the
            // driver filter is left.
            Assert.Equal("expert", Bound(manager, Uixml.Device("drv", 2000, 8u, 2001, 1u)));
            // A has filter on 2002 holds whatever the value's type, here a bool, so either and
            // both bind along with expert.
            Assert.Equal("both,either,expert", Bound(manager, Uixml.Device("drv", 2002, true)));
            // The driver is other, so expert and both are ruled out even though has 2002 holds.
            Assert.Equal("either", Bound(manager, Uixml.Device("other", 2002, "y")));
            // With no driver and 2001 present, no filter holds.
            Assert.Equal(string.Empty, Bound(manager, Uixml.Device(null, 2000, 7u, 2001, 1u)));
            Assert.Equal(XmlLoadResult.AlreadyLoaded, Uixml.Wait(done => manager.BeginLoadBindings(done, null)));
        }

        [Fact]
        public void RebindingReportsWhetherTheBoundItemsChanged()
        {
            // The bag holds 2000 only, so only item a binds at first.
            var manager = Manager(BoundFolder("a", "<binding><has sysattr='2000' /></binding>", "b", "<binding><has sysattr='2001' /></binding>"));
            var bag = Uixml.Device(null, 2000, 1u);
            bool changed;

            manager.Bind(bag, out changed);
            // The first bind goes from nothing bound to {a}, which counts as a change.
            Assert.True(changed);
            manager.Bind(bag, out changed);
            // Binding the same unchanged bag again leaves the bound set as it was.
            Assert.False(changed);
            bag.SetProperty(new AttributeTag(2001), 1u);
            manager.Bind(bag, out changed);
            // Adding 2001 makes b bind as well, so the set changes.
            Assert.True(changed);
        }

        [Fact]
        public void LoadsReportEmptyBrokenAndUnreadableInput()
        {
            var empty = new XmlItemManager(null, new EmptyRetrieval(), null);
            // Retrieval succeeds but the content is empty, which is reported as IncompleteData,
            // and the manager then has no bindings.
            Assert.Equal(XmlLoadResult.IncompleteData, Uixml.Wait(done => empty.BeginLoadBindings(done, null)));
            Assert.False(empty.HasBindings);

            // A non-numeric sysattr fails the whole load with ParseError.
            var broken = new XmlItemManager(null, new FileSystemXmlRetrievalStrategy(Uixml.Folder("bad.binding.xml", "<binding><eq sysattr='abc' value='1' /></binding>")), null);
            Assert.Equal(XmlLoadResult.ParseError, Uixml.Wait(done => broken.BeginLoadBindings(done, null)));

            // A folder that does not exist fails both the bindings load and the shared-templates
            // load with RequestFailed.
            var unreadable = new XmlItemManager(null, new FileSystemXmlRetrievalStrategy(Uixml.Folder() + "-missing"), null);
            Assert.Equal(XmlLoadResult.RequestFailed, Uixml.Wait(done => unreadable.BeginLoadBindings(done, null)));
            Assert.Equal(XmlLoadResult.RequestFailed, Uixml.Wait(done => unreadable.BeginLoadSharedTemplates(done, null)));
        }

        [Fact]
        public void EqComparesEachAttributeTypeByItsValue()
        {
            // A fresh guid is used so the match cannot depend on any fixed value.
            var guid = Guid.NewGuid();
            var manager = Manager(BoundFolder(
                "str", "<binding><eq sysattr='2100' value='abc' /></binding>",
                "strcase", "<binding><eq sysattr='2100' value='ABC' /></binding>",
                "bool", "<binding><eq sysattr='2101' value='True' /></binding>",
                "int", "<binding><eq sysattr='2102' value='-3' /></binding>",
                "uint", "<binding><eq sysattr='2103' value='3' /></binding>",
                "double", "<binding><eq sysattr='2104' value='2.5' /></binding>",
                "guid", "<binding><eq sysattr='2105' value='" + guid + "' /></binding>",
                "badguid", "<binding><eq sysattr='2105' value='not-a-guid' /></binding>",
                "badint", "<binding><eq sysattr='2102' value='three' /></binding>",
                "counted", "<binding><eq sysattr='2110' count='2109' value='b' /></binding>",
                "pastcount", "<binding><eq sysattr='2110' count='2109' value='c' /></binding>"));
            var bag = Uixml.Device(null, 2100, "abc", 2101, true, 2102, -3, 2103, 3u, 2104, 2.5, 2105, guid,
                2109, 2, 2110, "a", new AttributeTag(2110) + 1, "b", new AttributeTag(2110) + 2, "c");

            // strcase fails because the string comparison is case-sensitive. badguid and badint
            // fail to match rather than failing the load. counted uses 2109 = 2, so 2110 and
            // 2110+1 are searched and "b" at +1 matches, while "c" at +2 is past the count and
            // pastcount fails.
            Assert.Equal("bool,counted,double,guid,int,str,uint", Bound(manager, bag));
            // Under de-DE the decimal separator is a comma, so an unchanged result shows that
            // "2.5" is parsed independently of the current culture.
            Uixml.InCulture("de-DE", () => Assert.Equal("bool,counted,double,guid,int,str,uint", Bound(manager, bag)));
        }

        /// <summary>
        /// Reports success with empty content for every request, which drives the IncompleteData
        /// path.
        /// </summary>
        private class EmptyRetrieval : IXmlRetrievalStrategy
        {
            public void BeginGetBindingsXml(XmlRetrievedCallback callback)
            {
                callback(XmlLoadResult.Success, string.Empty);
            }

            public void BeginGetSharedTemplatesXml(XmlRetrievedCallback callback)
            {
                callback(XmlLoadResult.Success, string.Empty);
            }

            public void BeginGetItemDefinitionXml(ICollection<string> itemNamesToFetch, XmlRetrievedCallback callback)
            {
                callback(XmlLoadResult.Success, string.Empty);
            }
        }
    }
}
