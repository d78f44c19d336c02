/*
 * DimRef names a dimension by a plain name and a unique name, and Resolve finds it in a data
 * source by a case-insensitive match, giving null when the source, its dimension list or a match
 * is missing. Equality compares both names ignoring case. MemRef pairs such a DimRef with a member
 * name.
 */
using System;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Names a dimension of a user context; resolved against a data source by unique name when
    /// given, else by name.
    /// </summary>
    public class DimRef
    {
        public DimRef(string name, string uniqueName)
        {
            Name = name;
            UniqueName = uniqueName;
        }

        public string Name { get; private set; }
        public string UniqueName { get; private set; }

        public IDimension Resolve(DataSource ds)
        {
            if (ds == null || ds.Dimensions == null)
                return null;
            // A non-empty unique name decides alone, and the plain name is not tried even when
            // nothing matches it.
            if (!string.IsNullOrEmpty(UniqueName))
                return ds.Dimensions.FirstOrDefault(d => string.Equals(d.UniqueName, UniqueName, StringComparison.OrdinalIgnoreCase));
            return ds.Dimensions.FirstOrDefault(d => string.Equals(d.Name, Name, StringComparison.OrdinalIgnoreCase));
        }

        public override bool Equals(object obj)
        {
            var other = obj as DimRef;
            return other != null && string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase)
                && string.Equals(UniqueName, other.UniqueName, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Only Name feeds the hash, lower-cased so that names differing only in case hash
            // alike, and a null name hashes as empty.
            return (Name ?? string.Empty).ToLowerInvariant().GetHashCode();
        }
    }

    /// <summary>
    /// One member (by name) of a user context dimension.
    /// </summary>
    public class MemRef
    {
        public MemRef(DimRef dimension, string name)
        {
            Dimension = dimension;
            Name = name;
        }

        public DimRef Dimension { get; private set; }
        public string Name { get; private set; }
    }
}
