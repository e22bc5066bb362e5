/*
 * Tests whether a bag attribute equals ExpectedValue, which is held as a string and converted
 * according to the attribute's reported type. With CountTag unset, it checks one attribute
 * resolved by HasProperty. With CountTag set, it checks SysAttr plus each index below the count
 * and succeeds on the first match.
 */
using System;
using System.Globalization;
using System.Runtime.Versioning;

using NationalInstruments.SystemApi;

namespace NationalInstruments.Internal.Uixml
{
    internal class EqElement : PropertyLogicElement
    {
        public String ExpectedValue { get; set; }

        public AttributeTag CountTag { get; set; }

        public override bool EvaluateForProperty(PropertyBag bag, AttributeTag altTag)
        {
            if (CountTag == AttributeTag.None)
            {
                AttributeTag tag;
                if (!HasProperty(bag, altTag, out tag))
                {
                    return false;
                }

                return EvaluateForSingleProperty(bag, tag);
            }
            else
            {
                // A missing count attribute gives false, and a count of zero also ends with false.
                if (!bag.ContainsProperty(CountTag))
                {
                    return false;
                }

                int count = (int)bag[CountTag];
                for (int i = 0; i < count; i++)
                {
                    // Example: a count of 3 checks SysAttr, SysAttr + 1 and SysAttr + 2, stopping
                    // at the first that is equal.
                    if (EvaluateForSingleProperty(bag, SysAttr + i))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool EvaluateForSingleProperty(PropertyBag bag, AttributeTag tagToUse)
        {
            // A missing attribute never equals anything.
            if (!bag.ContainsProperty(tagToUse))
            {
                return false;
            }

            bool areEqual = false;
            PropertyType sysPropType = bag[tagToUse].Type;

            // Types not listed here leave areEqual false, so they never match.
            switch (sysPropType)
            {
                case PropertyType.SysProperty:
                    {
                        areEqual = (bag[tagToUse] == ExpectedValue);
                    }
                    break;
                case PropertyType.Boolean:
                    {
                        areEqual = this.MatchesPrimitive<bool>(bag, tagToUse);
                    }
                    break;
                case PropertyType.Double:
                    {
                        areEqual = this.MatchesPrimitive<double>(bag, tagToUse);
                    }
                    break;
                case PropertyType.Int32:
                    {
                        areEqual = this.MatchesPrimitive<int>(bag, tagToUse);
                    }
                    break;
                case PropertyType.UInt32:
                    {
                        areEqual = this.MatchesPrimitive<uint>(bag, tagToUse);
                    }
                    break;
                case PropertyType.DateTime:
                    {
                        areEqual = this.MatchesPrimitive<DateTime>(bag, tagToUse);
                    }
                    break;
                case PropertyType.Guid:
                    {
                        Guid guidToCheck;
                        // An ExpectedValue that is not a valid GUID gives false instead of
                        // throwing.
                        if (Guid.TryParse(ExpectedValue, out guidToCheck))
                        {
                            areEqual = guidToCheck == (Guid)bag[tagToUse];
                        }
                    }
                    break;
            }

            return areEqual;
        }

        private bool MatchesPrimitive<T>(PropertyBag bag, AttributeTag sysAttr)
        {
            try
            {
                // Convert.ChangeType parses the string with the invariant culture, as the xml is
                // written, while Boolean parsing ignores case. Text that does not parse or does not
                // fit the type is reported as no match.
                return ((Object)bag[sysAttr]).Equals(Convert.ChangeType(this.ExpectedValue, typeof(T), CultureInfo.InvariantCulture));
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                return false;
            }
        }
    }
}
