/*
 * Represents a version of up to three nonnegative integer components (major, minor and update),
 * where -1 marks a component that was not given. Parsing happens only in the constructors and
 * nothing changes the instance afterwards, so comparison, equality, hashing and the operators all
 * read the stored array directly. CompareTo skips components that either side leaves undefined,
 * while Equals and == require all three slots to match, -1 included. IsCompatibleVersion checks
 * only as far as this instance is specific. All the relational operators go through CompareTo.
 */
using System;
using System.Linq;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Represents a custom version. A version is represented as a sequence of nonnegative integers separated by periods:
    /// Major.Minor[.Update]
    /// </summary>
    public class CustomVersion : IComparable<CustomVersion>, IEquatable<CustomVersion>
    {
        // Omit the reserved field, as version numbers with this field are still unsupported
        private const int VersionComponentsSize = 3;
        /// <summary>
        /// Slot order is major, minor, update; every accessor and loop indexes the array by that
        /// position.
        /// </summary>
        private int[] _version;

        /// <summary>
        /// Default constructor. Initializes a CustomVersion instance to unversioned.
        /// </summary>
        /// <seealso cref="CustomVersion.IsUnversioned"/>
        public CustomVersion()
        {
            // All three set to -1 is the unversioned state; the parsing constructor starts from
            // it, so any component it does not fill stays -1.
            _version = new int[] { -1, -1, -1 };
        }

        /// <summary>
        /// Constructs a CustomVersion instance from a version string.
        /// </summary>
        /// <param name="version">The version string which must be a sequence of nonnegative integers separated by periods.
        /// Major, Minor, and Update must be specified in that order, otherwise an ArgumentException is thrown. Also, null
        /// or strings with an empty set of components are not allowed.</param>
        public CustomVersion(string version) : this(version, ComponentVersionLevel.Major, false)
        {}

        /// <summary>
        /// Used by interfaces which require a version to be specified, but want to ensure that the requested version level
        /// has been properly defined in the version string argument.
        /// </summary>
        /// <param name="version">The version string which must be a sequence of nonnegative integers separated by periods.
        /// Major, Minor, and Update must be specified in that order, otherwise an ArgumentException is thrown. Also, null
        /// or strings with an empty set of components are not allowed.</param>
        /// <param name="minRequiredComponent">The minimum version level that must be represented in the version string argument.</param>
        /// <param name="padWithZeros">A flag which specifies whether missing components should be padded with zeros.</param>
        public CustomVersion(string version, ComponentVersionLevel minRequiredComponent, bool padWithZeros) : this()
        {
            // Null and empty strings are rejected before splitting.
            if (String.IsNullOrEmpty(version))
            {
                throw new ArgumentException("Empty Argument", "version");
            }

            // Splitting keeps empty pieces, so "1..2" gives an empty middle piece that fails to
            // parse below.
            String[] components = version.Split(new char[] { '.' });

            // The number of components must exceed the integer value of the required level; too
            // few is rejected before any component is read.
            if (components.Length <= (int)minRequiredComponent)
            {
                throw new ArgumentException(
                    String.Format("Invalid version format, you must specify at least {0} components.", (int)minRequiredComponent), "version");
            }

            for (int i = 0; i < VersionComponentsSize; i++)
            {
                if (i < components.Length)
                {
                    // int.TryParse accepts a leading sign and surrounding whitespace, so "-1"
                    // parses here and is rejected by the range check below, while text such as
                    // "1a" throws here.
                    if (!int.TryParse(components[i], out _version[i]))
                    {
                        throw new ArgumentException(String.Format("Invalid version format {0}.", components[i]), "version");
                    }

                    // A negative value could not be told apart from the -1 that marks a missing
                    // component, so it is rejected.
                    if (_version[i] < 0)
                    {
                        throw new ArgumentOutOfRangeException("version", "Invalid version range.");
                    }
                }
                else
                {
                    // Missing components become 0 only when padding is requested; otherwise the
                    // loop stops and they stay -1. Example: "1.3" stores 1, 3, -1 without padding
                    // and 1, 3, 0 with it.
                    if (padWithZeros)
                    {
                        _version[i] = 0;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Indicates whether this custom version is unversioned
        /// </summary>
        /// <value>True if the custom version is the unversioned version, false otherwise</value>
        public bool IsUnversioned
        {
            // Only the default constructor produces this state; the parsing constructor either
            // sets Major to a nonnegative value or throws.
            get { return (Major == -1 && Minor == -1 && Update == -1); }
        }

        /// <summary>
        /// Gets the components from the Major version of the component. Returns -1 if it's not defined
        /// </summary>
        public int Major
        {
            get { return _version[(int)ComponentVersionLevel.Major]; }
        }

        /// <summary>
        /// Gets the components of the Minor version of the component. Returns -1 if it's not defined
        /// </summary>
        public int Minor
        {
            get { return _version[(int)ComponentVersionLevel.Minor]; }
        }
                       
        /// <summary>
        /// Gets the Update version of the component. Returns -1 if it's not defined
        /// </summary>
        public int Update
        {
            get { return _version[(int)ComponentVersionLevel.Update]; }
        }

        /// <summary>
        /// Gets the most specific version level that is defined in the custom version. Returns a member of the ComponentVersionLevel
        /// enum value.
        /// </summary>
        public ComponentVersionLevel MostSpecificVersionComponent
        {
            get 
            {
                // Checks the most specific slot first; an unversioned instance reports Major.
                if (Update >= 0)
                {
                    return ComponentVersionLevel.Update;
                }
                else if (Minor >= 0)
                {
                    return ComponentVersionLevel.Minor;
                }
                else
                {
                    return ComponentVersionLevel.Major;
                }
            }
        }

        /// <summary>
        /// Determines whether the specified version is compatible with this instance
        /// </summary>
        /// <param name="customVersion">The custom version to compare with this instance.</param>
        /// <returns>True if the custom version is compatible, false otherwise.</returns>
        /// <example>
        /// If our instance were "1.3" and the version passed into this method had been "1.2", then the method will return false since they are not compatible.
        /// A compatible example would be "1.3" and "1.3.0" comparison
        /// </example>
        public bool IsCompatibleVersion(CustomVersion customVersion)
        {
            // Compares component by component, from major up to this instance's most specific
            // defined component, so components this instance leaves out are ignored. The check is
            // not symmetric: "1.3.0" checked against "1.3" also compares the update, 0 against -1,
            // and fails.
            for (int i = 0; i <= (int)MostSpecificVersionComponent; i++)
            {
                if (this._version[i] != customVersion._version[i]) return false;
            }
            return true;
        }

        #region IComparable<CustomVersion> Members

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance 
        /// precedes, follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">The custom version to compare with this instance.</param>
        /// <returns>A value that indicates the relative order of the customized objects being compared.  The return value has these meanings:
        /// Value | Meaning
        /// Less than zero | This instance is earlier in the sort order than other. 
        /// Zero | This instance is the same position in the sort order as other. 
        /// Greater than zero | This instance is later in the sort order than other.
        /// </returns>
        public int CompareTo(CustomVersion other)
        {
            // A null argument throws instead of sorting first or last.
            if (other == null)
            {
                throw new ArgumentNullException("customVersion");
            }

            // Unversioned instances sort before every versioned one and compare equal to each
            // other.
            if (IsUnversioned && other.IsUnversioned)
            {
                return 0;
            }
            else if (IsUnversioned)
            {
                return -1;
            }
            else if (other.IsUnversioned)
            {
                return 1;
            }
            else if (Major != other.Major)
            {
                // Returns the raw difference (3 against 1 gives 2), so callers must test only the
                // sign.
                return Major - other.Major;
            }
            else if (Minor != -1 && other.Minor != -1 && Minor != other.Minor)
            {
                return Minor - other.Minor;
            }
            else if (Update != -1 && other.Update != -1 && Update != other.Update)
            {
                return Update - other.Update;
            }
            else
            {
                return 0;
            }
        }
        #endregion

        #region IEquatable<CustomVersion> Members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">The version to compare with this instance.</param>
        /// <returns>
        /// true if the current object is equal to the other parameter; otherwise, false.
        /// </returns>
        public bool Equals(CustomVersion other)
        {
            if (other == null)
            {
                return false;
            }
            // Strict on all three slots: "1.3" and "1.3.0" are unequal here even though CompareTo
            // returns 0 for them.
            return Major == other.Major && Minor == other.Minor && Update == other.Update;
        }
        #endregion

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="other">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        /// <remarks>This method casts the object argument to a CustomVersion object and calls the IEquatable[CustomVersion].Equals implementation.</remarks>
        public override bool Equals(object other)
        {
            return this.Equals(other as CustomVersion);
        }

        /// <summary>
        /// Override to keep the semantics of Equals
        /// </summary>
        /// <returns>The hash code of this object.</returns>
        public override int GetHashCode()
        {
            // Packs the components into one int, so 1.2.3 gives 0x00010203 and an unversioned
            // instance gives -1. Equal versions always hash equally; versions that differ only
            // above the masked bits share a hash, such as minor 1 and minor 257.
            return (0 |
                (Major & 0xFFFF) << 16 |
                (Minor & 0xFF) << 8 |
                (Update & 0xFF));
        }

        /// <summary>
        /// Operator that compares if two CustomVersion objects are equal or not.
        /// </summary>
        /// <param name="version1">The first CustomVersion object in the comparison.</param>
        /// <param name="version2">The second CustomVersion object in the comparison.</param>
        /// <returns>True if the objects are equal, false otherwise.</returns>
        public static bool operator ==(CustomVersion v1, CustomVersion v2)
        {
            // The cast to object avoids calling this operator again; two nulls are equal, and a
            // single null is unequal.
            if (((object)v1) == null)    //Cast is to avoid recursiveness
            {
                return (((object)v2) == null);
            }

            return v1.Equals(v2);
        }

        /// <summary>
        /// Operator that compares if two CustomVersion objects are NOT equal.
        /// </summary>
        /// <param name="version1">The first CustomVersion object in the comparison.</param>
        /// <param name="customVersion2">The second CustomVersion object in the comparison.</param>
        /// <returns>True if the objects are NOT equal, false otherwise.</returns>
        public static bool operator !=(CustomVersion v1, CustomVersion v2)
        {
            return !(v1 == v2);
        }

        /// <summary>
        /// Operator that compares if the bigger version is passed to the first parameter.
        /// </summary>
        /// <param name="v1">The first version in the comparison.</param>
        /// <param name="v2">The second version in the comparison.</param>
        /// <returns>True if "v1" is bigger than "v2", false otherwise</returns>
        public static bool operator >(CustomVersion v1, CustomVersion v2)
        {
            // Swaps the operands onto operator <, so this throws when either operand is null, just
            // as that operator does.
            return v2 < v1;
        }

        /// <summary>
        /// Operator that compares if the bigger version is passed to the first parameter or the versions are equal
        /// </summary>
        /// <param name="v1">The first version in the comparison.</param>
        /// <param name="v2">The second version in the comparison.</param>
        /// <returns>True if "v1" is bigger than "v2" or "v1" is equal to "v2", false otherwise</returns>
        public static bool operator >=(CustomVersion v1, CustomVersion v2)
        {
            // Swaps the operands onto operator <=, so a null on either side throws.
            return v2 <= v1;
        }

        /// <summary>
        /// Operator that compares if the lower version is passed to the first parameter.
        /// </summary>
        /// <param name="v1">The first version in the comparison.</param>
        /// <param name="v2">The second version in the comparison.</param>
        /// <returns>True if "v1" is lower than "v2", false otherwise</returns>
        public static bool operator <(CustomVersion v1, CustomVersion v2)
        {
            // Any null operand throws: v1 here, and v2 inside CompareTo.
            if (v1 == null)
            {
                throw new ArgumentNullException("v1");
            }

            return v1.CompareTo(v2) < 0;
        }

        /// <summary>
        /// Operator that compares if the lower version is passed to the first parameter or the versions are equal
        /// </summary>
        /// <param name="v1">The first version in the comparison.</param>
        /// <param name="v2">The second version in the comparison.</param>
        /// <returns>True if "v1" is lower than "v2" or "v1" is equal to "v2", false otherwise</returns>
        public static bool operator <=(CustomVersion v1, CustomVersion v2)
        {
            if (v1 == null)
            {
                throw new ArgumentNullException("v1");
            }

            // As with operator <, a null v2 throws inside CompareTo.
            return v1.CompareTo(v2) <= 0;
        }
    }
}
