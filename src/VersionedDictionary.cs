using System;
using System.Collections.Generic;

namespace NationalInstruments.Internal.Uixml
{
    /// <summary>
    /// Wrapper for a Dictionary that holds a collection of objects that share the 
    /// same ids, but not the same <see cref="CustomVersion"/>s.
    /// </summary>
    public class VersionedDictionary<T> where T : class, IVersioned
    {
        /// <summary>
        /// The dictionary of objects, sorted by their ids.
        /// </summary>
        private Dictionary<string, List<T>> _versionedDictionary;

        /// <summary>
        /// Constructor.
        /// </summary>
        public VersionedDictionary()
        {
            _versionedDictionary = new Dictionary<string, List<T>>();
        }

        /// <summary>
        /// Whether or not the underlying <see cref="_versionedDictionary"/> has any objects.
        /// </summary>
        public bool IsEmpty
        {
            get { return _versionedDictionary.Count == 0; }
        }

        /// <summary>
        /// Adds an object with the specified id to the <see cref="_versionedDictionary"/>.
        /// </summary>
        /// <param name="id">Unique id of the object to add.</param>
        /// <param name="obj">Object to add.</param>
        public void Add(string id, T obj)
        {
            List<T> list;
            // If id doesn't already exist in the dictionary, it's a new id and 
            // need to add it to the dictionary.
            if (!_versionedDictionary.TryGetValue(id, out list))
            {
                list = new List<T>();
                _versionedDictionary.Add(id, list);
            }
            // Append the new object that shares the same id of the other objects
            // already in the <see cref="_versionedDictionary"/>.
            list.Add(obj);
        }

        /// <summary>
        /// Gets the object with the specified id that has the highest version of all
        /// of the objects that share the same id in the <see cref="_versionedDictionary"/>.
        /// </summary>
        /// <param name="id">Unique id of the object to get.</param>
        /// <returns>The object with the highest version.</returns>
        public T GetMaxVersion(string id)
        {
            return GetHighestMatchingVersion(id, x => true);
        }

        /// <summary>
        /// Gets the object with the specified id and matching version from
        /// the <see cref="_versionedDictionary"/>.
        /// </summary>
        /// <param name="id">Unique id of the object to get.</param>
        /// <param name="lookupVersion">Version of the object to get.</param>
        /// <returns>The object with the matching version.</returns>
        public T GetVersion(string id, CustomVersion lookupVersion)
        {
            return GetHighestMatchingVersion(id, x => lookupVersion.IsCompatibleVersion(x));
        }

        /// <summary>
        /// Gets the highest version object with the specified id and that is greater 
        /// than the lookup version from the <see cref="_versionedDictionary"/>.
        /// </summary>
        /// <param name="id">Unique id of the object to get.</param>
        /// <param name="minVersion">Minimum version of the object to get.</param>
        /// <returns>The object with the matching version.</returns>
        public T GetGreaterThanOrEqualVersion(string id, CustomVersion minVersion)
        {
            return GetHighestMatchingVersion(id, x => x >= minVersion);
        }

        /// <summary>
        /// Gets the highest version element with the specified id and that is lesser 
        /// than the lookup version from the <see cref="_versionedDictionary"/>.
        /// </summary>
        /// <param name="id">Unique id of the object to get.</param>
        /// <param name="maxVersion">Maximum version of the object to get.</param>
        /// <returns>The object with the matching version.</returns>
        public T GetLessThanOrEqualVersion(string id, CustomVersion maxVersion)
        {
            return GetHighestMatchingVersion(id, x => !x.IsUnversioned && x <= maxVersion);
        }

        /// <summary>
        /// Gets the highest version element with the specified id and that is 
        /// within the given range of lookups from the <see cref="_versionedDictionary"/>.
        /// </summary>
        /// <param name="id">Unique id of the element to get.</param>
        /// <param name="lookupMinVersion">Minimum version of the element to get.</param>
        /// <param name="lookupMaxVersion">Maximum version of the element to get.</param>
        /// <returns>The element of the highest matching version.</returns>
        public T GetVersionWithin(string id, CustomVersion lookupMinVersion, CustomVersion lookupMaxVersion)
        {
            // Get the greatest meta element less than the max version to look up
            var maxVersionItem = GetLessThanOrEqualVersion(id, lookupMaxVersion);

            // Make sure it's a valid match and within the min version to look up
            if (maxVersionItem != null && lookupMinVersion <= maxVersionItem.Version)
            {
                return maxVersionItem;
            }
            return null;
        }

        /// <summary>
        /// Gets an object with the specified id that has the highest version of all
        /// of the objects that share the same id and also match the specified version
        /// criteria specified in the <paramref name="isMatch"/> from the
        /// <see cref="_versionedDictionary"/>.
        /// </summary>
        /// <param name="id">Unique id of the object to get.</param>
        /// <param name="isMatch">Determines if an object is a match against the specified criteria.</param>
        /// <returns>The object with the highest version.</returns>
        private T GetHighestMatchingVersion(string id, Predicate<CustomVersion> isMatch)
        {
            List<T> results;
            T result = null;
            if (_versionedDictionary.TryGetValue(id, out results))
            {
                foreach (var value in results)
                {
                    if (isMatch(value.Version))
                    {
                        if (result == null || value.Version > result.Version)
                        {
                            result = value;
                        }
                    }
                }
            }
            return result;
        }
    }
}
