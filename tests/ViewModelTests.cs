/*
 * Tests for the view models built from uixml item definitions over a property bag of attribute
 * values. Each test writes values into the bag and checks that groups, subgroups and property
 * models follow them. They cover table rows, content and message flags, value formatting and
 * write-back, choice lists, placeholders, and parsing of decimals under a comma-decimal culture.
 * The bag is changed only after the views are built, so each assertion shows that the live models
 * track the bag.
 */
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.Internal.MAX.ObjectModel;
using NationalInstruments.Internal.Uixml.ObjectModel;
using NationalInstruments.SystemApi;
using Xunit;

namespace NationalInstruments.Internal.Uixml.Tests
{
    public class ViewModelTests
    {
        [Fact]
        public void GroupSplitsSubgroupsAroundATableWhoseRowsFollowTheCount()
        {
            // The bag is built from alternating tag and value arguments; the table count at 4010
            // starts at 1, so the table shows a single row.
            var bag = Uixml.Device("drv", 4000, "x", 4010, 1u, 4011, "ch0", 4012, 1.5);
            ItemDefinition definition;
            // Property b reads 4001, which the bag never holds, and message m starts hidden until
            // the rule on 4020 fires.
            var group = Uixml.Group(bag, "<item id='i' sysexpert='drv'><group id='g'>" +
                "<property id='a' sysattr='4000' />" +
                "<arraytable id='t' count='4010'><property id='c1' sysattr='4011' /><property id='c2' sysattr='4012' /></arraytable>" +
                "<property id='b' sysattr='4001' />" +
                "<message id='m' visible='false'>Msg</message></group>" +
                "<rules><if><condition><has sysattr='4020' /></condition><setmsg id='g.m' visible='true' /></if></rules></item>", out definition);
            // Notifications are recorded so later steps can check that the flag changes were
            // announced.
            var raised = new List<string>();
            group.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            // The table splits the group into three subgroups: a before it, the table itself, and
            // b after it.
            var subgroups = group.Subgroups.ToList();
            Assert.Equal(new[] { "a" }, subgroups[0].Properties.Select(property => property.PropertyDefinition.ID));
            Assert.True(subgroups[1].IsArrayTable);
            Assert.Equal(new[] { "b" }, subgroups[2].Properties.Select(property => property.PropertyDefinition.ID));
            // Each table property becomes one column whose Models hold one entry per row.
            var columns = subgroups[1].Properties.Cast<PropertyArrayViewModel>().ToList();
            Assert.Equal("t", columns[0].TableID);
            Assert.Equal("ch0", ((SingleValuePropertyModel)columns[0].Models.Single()).Value);

            // Row 2 of column c1 sits at tag 4011 + 2; it is written before the count grows, and
            // it still appears once the count reaches 3.
            bag.SetProperty(new AttributeTag(4011) + 2, "ch2");
            bag.SetProperty(new AttributeTag(4010), 3u);
            Assert.Equal(3, columns[0].Models.Count);
            Assert.Equal("ch2", ((SingleValuePropertyModel)columns[0].Models[2]).Value);
            Assert.True(group.HasContent);

            // With 4000 removed, 4001 never set and the count at 0, no property has a value left,
            // so HasContent turns false.
            bag.RemoveProperty(new AttributeTag(4000));
            bag.SetProperty(new AttributeTag(4010), 0u);
            Assert.Empty(columns[1].Models);
            Assert.False(group.HasContent);
            Assert.Contains("HasContent", raised);

            Assert.False(group.HasMessages);
            bag.SetProperty(new AttributeTag(4020), 1u);
            // The rules only take effect after RefreshRules runs against the current bag, which
            // shows message g.m.
            new RulesEngine(definition.Rules).RefreshRules(new List<GroupViewModel> { group }, null, bag);
            Assert.True(group.HasMessages);
            Assert.Contains("HasMessages", raised);

            raised.Clear();
            // After Dispose the group no longer follows the bag, so the columns stay empty and no
            // events are raised.
            group.Dispose();
            bag.SetProperty(new AttributeTag(4010), 2u);
            bag.SetProperty(new AttributeTag(4000), "back");
            Assert.Empty(columns[0].Models);
            Assert.Empty(raised);
        }

        [Fact]
        public void EachPropertyGetsTheModelOfItsRangeAndFormat()
        {
            // Tag 5012 holds the count 2 for the array at 5011, which means elements 5011 and 5011
            // + 1.
            var bag = Uixml.Device(null, 5000, 1.5, 5001, 1572864u, 5002, 2u, 5003, 5.0, 5004, 10.0,
                5010, "c", 5011, "a", new AttributeTag(5011) + 1, "b", 5012, 2,
                5020, 4u, 5021, 5u, 5040, "y", 5041, "x;y", 5042, "x y", 5050, 0, 5060, "l1\nl2");
            ItemDefinition definition;
            var properties = Uixml.Properties(Uixml.Group(bag, "<item id='i'><group id='g'>" +
                "<property id='number' sysattr='5000'><numberformat units=' V' precision='2' /></property>" +
                "<property id='bytes' sysattr='5001'><byteformat sourceunits='BYTES' /></property>" +
                "<property id='mapped' sysattr='5002'><map value='2' caption='Two' /><linearscale slope='10' offset='1' /></property>" +
                "<property id='range' sysattr='5003' writable='true'><minmaxrange min='0' maxattr='5004' /><numberformat units=' V' /></property>" +
                "<property id='list' sysattr='5010'><arrayoptions sysattr='5011' count='5012' /><map value='b' caption='Bee' /></property>" +
                "<property id='bits' sysattr='5020'><bitsetoptions sysattr='5021' /></property>" +
                "<property id='fixed' sysattr='5030' type='int' writable='true'><constoptions><option value='1' /><option value='2' /></constoptions></property>" +
                "<property id='split' sysattr='5040'><stringlistoptions sysattr='5041' separator=';' /></property>" +
                "<property id='words' sysattr='5040'><stringlistoptions sysattr='5042' /></property>" +
                "<property id='undefined' sysattr='5050' undefinedif='0' />" +
                "<property id='always' sysattr='5051' visible='always' placeholder='None' />" +
                "<property id='unknown' sysattr='5052' visible='always' />" +
                "<property id='multi' sysattr='5060'><multilinestring /></property>" +
                "</group></item>", out definition));
            // These local helpers cast each property's model to the kind the test expects.
            SimplePropertyModel Model(string id) => properties[id].Model;
            object Value(string id) => ((SingleValuePropertyModel)Model(id)).Value;
            string Choices(string id) => string.Join(",", ((ChoicePropertyModel)Model(id)).ChoiceOptions.Select(option => option.Value + "=" + option.Caption));

            // Precision 2 on 1.5 with units " V" gives "1.50 V".
            Assert.Equal("1.50 V", Value("number"));
            Assert.Equal(TemplateType.DefaultDoubleRow, ((SingleValuePropertyModel)Model("number")).Template);
            // 1572864 bytes is 1.5 × 1048576, shown as "1.50MB"; zero is shown as "0B".
            Assert.Equal("1.50MB", Value("bytes"));
            bag.SetProperty(new AttributeTag(5001), 0u);
            Assert.Equal("0B", Value("bytes"));
            Assert.Equal("Two", Value("mapped"));
            // Value 3 has no map entry, so the linear scale gives 3 × 10 + 1 = 31.
            bag.SetProperty(new AttributeTag(5002), 3u);
            Assert.Equal("31", Value("mapped"));

            // The maximum comes from attribute 5004 (10.0) and the minimum is the constant 0.
            var range = (ContinuousRangePropertyModel)Model("range");
            Assert.True(range.IsWritable);
            Assert.Equal("10.0 V", range.FormattedMaximum);
            // Writes are clamped to the range: 50 is stored as 10.0 and -1 as 0.0.
            range.Value = "50";
            Assert.Equal(10.0, bag[new AttributeTag(5003)].Value);
            range.Value = "-1";
            Assert.Equal(0.0, bag[new AttributeTag(5003)].Value);
            // Once the maximum attribute is gone, the range can no longer be written.
            bag.RemoveProperty(new AttributeTag(5004));
            Assert.False(range.IsWritable);

            // Options come from the array elements, and the map renames "b" to "Bee"; the current
            // value "c" matches no option, so the selection shows InvalidSelection.
            Assert.Equal("a=a,b=Bee", Choices("list"));
            Assert.Equal(UixmlStringLibrary.InvalidSelection, ((ChoicePropertyModel)Model("list")).SelectedOption.Caption);
            // The mask 5 is binary 101, which gives options for bits 1 and 4; the current value 4
            // selects one of them.
            Assert.Equal("1=1,4=4", Choices("bits"));
            Assert.Equal("4", ((ChoicePropertyModel)Model("bits")).SelectedOption.Value);
            // With no separator given, "x y" splits on the space into the same two options that
            // "x;y" gives with ';'.
            Assert.Equal("x=x,y=y", Choices("split"));
            Assert.Equal("y", ((ChoicePropertyModel)Model("split")).SelectedOption.Value);
            Assert.Equal("x=x,y=y", Choices("words"));

            // Attribute 5030 is absent, so the constant choice starts with no selection.
            var fixedChoice = (ChoicePropertyModel)Model("fixed");
            Assert.Equal(TemplateType.ChoiceRow, fixedChoice.Template);
            Assert.Null(fixedChoice.SelectedOption);
            var raised = new List<string>();
            fixedChoice.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            // Choosing the second option writes the int 2 back to the bag and raises a Value
            // change.
            fixedChoice.SelectedOption = fixedChoice.ChoiceOptions[1];
            Assert.Equal(2, bag[new AttributeTag(5030)].Value);
            Assert.Contains("Value", raised);
            Assert.Equal("2", fixedChoice.SelectedOption.Value);

            // The value 0 equals undefinedif, so the property has no value and no content until it
            // becomes 3.
            Assert.Null(Value("undefined"));
            Assert.False(properties["undefined"].HasContent);
            bag.SetProperty(new AttributeTag(5050), 3);
            Assert.True(properties["undefined"].HasContent);
            // visible='always' keeps the row shown without a value, with its own placeholder, or
            // PropertyUnknown when none is given.
            Assert.True(properties["always"].HasContent);
            Assert.Equal("None", ((SingleValuePropertyModel)Model("always")).PlaceHolderText);
            Assert.Equal(UixmlStringLibrary.PropertyUnknown, ((SingleValuePropertyModel)Model("unknown")).PlaceHolderText);
            Assert.Equal(TemplateType.MultilineRow, ((SingleValuePropertyModel)Model("multi")).Template);

            // Decimals in the xml read the same where the culture's decimal separator is a comma.
            bag.SetProperty(new AttributeTag(5071), 4.0);
            // Under de-DE the decimals in the xml still parse with '.', so 1.5 matches the map and
            // undefinedif entries, and 4.0 × 0.5 shows as "2".
            Uixml.InCulture("de-DE", () =>
            {
                var decimals = Uixml.Properties(Uixml.Group(bag, "<item id='i'><group id='g'>" +
                    "<property id='mapped' sysattr='5000'><map value='1.5' caption='Half' /></property>" +
                    "<property id='scaled' sysattr='5071'><linearscale slope='0.5' /></property>" +
                    "<property id='undefined' sysattr='5000' undefinedif='1.5' />" +
                    "<property id='fixed' sysattr='5070' type='double' writable='true'><constoptions><option value='0.5' /></constoptions></property>" +
                    "</group></item>", out definition));
                Assert.Equal("Half", ((SingleValuePropertyModel)decimals["mapped"].Model).Value);
                Assert.Equal("2", ((SingleValuePropertyModel)decimals["scaled"].Model).Value);
                Assert.Null(((SingleValuePropertyModel)decimals["undefined"].Model).Value);
                var fixedDouble = (ChoicePropertyModel)decimals["fixed"].Model;
                fixedDouble.SelectedOption = fixedDouble.ChoiceOptions[0];
                // Choosing the option writes the double 0.5, and its value still reads as "0.5".
                Assert.Equal(0.5, bag[new AttributeTag(5070)].Value);
                Assert.Equal("0.5", fixedDouble.SelectedOption.Value);
            });
        }

        [Fact]
        public void DelayedPropertyShowsLoadingUntilSwitchedOff()
        {
            var bag = Uixml.Device(null, 6000, "v", 6002, "a b");
            ItemDefinition definition;
            var properties = Uixml.Properties(Uixml.Group(bag, "<item id='i'><group id='g'>" +
                "<property id='d' sysattr='6001' delayed='true' visible='always' placeholder='Gone' />" +
                "<property id='c' sysattr='6000' delayed='true' visible='always'><stringlistoptions sysattr='6002' /></property>" +
                "</group></item>", out definition));
            var delayed = (SingleValuePropertyModel)properties["d"].Model;
            var choice = (ChoicePropertyModel)properties["c"].Model;

            // While delayed loading is on, both models show "Loading..." and the choice has no
            // selection.
            Assert.True(properties["d"].IsLoadingDelayedProperties);
            Assert.Equal("Loading...", delayed.PlaceHolderText);
            Assert.Equal("Loading...", choice.PlaceHolderText);
            Assert.Null(choice.SelectedOption);

            // After loading is switched off, d shows its own placeholder because 6001 is absent.
            properties["d"].IsLoadingDelayedProperties = false;
            properties["c"].IsLoadingDelayedProperties = false;
            Assert.Equal("Gone", delayed.PlaceHolderText);
            // Property c has no placeholder, so it falls back to PropertyUnknown, and "v" is not
            // in "a b", so the selection is InvalidSelection.
            Assert.Equal(UixmlStringLibrary.PropertyUnknown, choice.PlaceHolderText);
            Assert.Equal(UixmlStringLibrary.InvalidSelection, choice.SelectedOption.Caption);
        }
    }
}
