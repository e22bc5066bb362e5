/*
 * Tests CustomVersion parsing, padding, ordering, equality and compatibility. It also tests
 * VersionedDictionary lookups, which pick among the versions stored under one name by exact match,
 * minimum, maximum or range.
 */
using System;
using Xunit;

namespace NationalInstruments.Internal.Uixml.Tests
{
    public class VersionTests
    {
        [Fact]
        public void CustomVersionParsesAndRejectsVersionStrings()
        {
            // Requiring the minor level with padding fills the missing update with 0. Without
            // padding, an undefined component reads as -1.
            var padded = new CustomVersion("1.3", ComponentVersionLevel.Minor, true);
            Assert.Equal(new[] { 1, 3, 0 }, new[] { padded.Major, padded.Minor, padded.Update });
            Assert.Equal(-1, new CustomVersion("1.3").Update);
            Assert.True(new CustomVersion().IsUnversioned);
            Assert.Throws<ArgumentException>(() => new CustomVersion(""));
            Assert.Throws<ArgumentException>(() => new CustomVersion("1.a"));
            Assert.Throws<ArgumentException>(() => new CustomVersion("1..2"));
            // "1" lacks the required minor component, and padding is off, so it is rejected.
            Assert.Throws<ArgumentException>(() => new CustomVersion("1", ComponentVersionLevel.Minor, false));
            // A negative component throws the out-of-range variant rather than the plain
            // ArgumentException.
            Assert.Throws<ArgumentOutOfRangeException>(() => new CustomVersion("1.-1"));
        }

        [Fact]
        public void CustomVersionComparesComponentsThatBothDefine()
        {
            // Components compare as numbers, so 2 is less than 10.
            Assert.True(new CustomVersion("1.2") < new CustomVersion("1.10"));
            Assert.True(new CustomVersion("2") > new CustomVersion("1.9.9"));
            // Only components that both versions define are compared, so 1.3 and 1.3.7 compare as
            // 0. Equality still tells 1.3 and 1.3.0 apart.
            Assert.Equal(0, new CustomVersion("1.3").CompareTo(new CustomVersion("1.3.7")));
            Assert.NotEqual(new CustomVersion("1.3"), new CustomVersion("1.3.0"));
            Assert.True(new CustomVersion("1.3.0") == new CustomVersion("1.3.0"));
            // An unversioned value sorts below "0".
            Assert.True(new CustomVersion() < new CustomVersion("0"));
            Assert.True(new CustomVersion("1.3").IsCompatibleVersion(new CustomVersion("1.3.4")));
            // 1.3 is compatible with 1.3.4, but 1.3.0 is not compatible with 1.3.
            Assert.False(new CustomVersion("1.3.0").IsCompatibleVersion(new CustomVersion("1.3")));
            Assert.Throws<ArgumentNullException>(() => new CustomVersion("1") < null);
        }

        [Fact]
        public void VersionedDictionaryFindsTheHighestMatchingVersion()
        {
            var templates = new VersionedDictionary<Versioned>();
            Assert.True(templates.IsEmpty);
            foreach (string version in new[] { "1.0.0", "1.5.0", "2.0.0" })
            {
                templates.Add("t", new Versioned { Version = new CustomVersion(version) });
            }

            // Unversioned entries are added to t and u.
            templates.Add("t", new Versioned { Version = new CustomVersion() });
            templates.Add("u", new Versioned { Version = new CustomVersion() });

            Assert.Equal("2.0.0", Text(templates.GetMaxVersion("t")));
            // 1.5 matches 1.5.0 because the update is undefined on the query side, while 1.4
            // matches nothing.
            Assert.Equal("1.5.0", Text(templates.GetVersion("t", new CustomVersion("1.5"))));
            Assert.Null(templates.GetVersion("t", new CustomVersion("1.4")));
            Assert.Equal("2.0.0", Text(templates.GetGreaterThanOrEqualVersion("t", new CustomVersion("1.1"))));
            Assert.Null(templates.GetGreaterThanOrEqualVersion("t", new CustomVersion("3")));
            Assert.Equal("1.5.0", Text(templates.GetLessThanOrEqualVersion("t", new CustomVersion("1.9"))));
            // u holds only an unversioned entry, and the lookup returns null for it.
            Assert.Null(templates.GetLessThanOrEqualVersion("u", new CustomVersion("9")));
            // 1.0.0 is the only stored version within 0.5 to 1.2.
            Assert.Equal("1.0.0", Text(templates.GetVersionWithin("t", new CustomVersion("0.5"), new CustomVersion("1.2"))));
            Assert.Null(templates.GetVersionWithin("t", new CustomVersion("1.6"), new CustomVersion("1.9")));
            Assert.Null(templates.GetMaxVersion("missing"));
        }

        private static string Text(Versioned versioned)
        {
            // Formats a version as major.minor.update to match the expected strings.
            return versioned.Version.Major + "." + versioned.Version.Minor + "." + versioned.Version.Update;
        }

        private class Versioned : IVersioned
        {
            public CustomVersion Version { get; set; }
        }
    }
}
