/*
 * Serializable data contract for what a user may see: a UserContext holds a user name and one
 * DimensionContext per dimension, each listing member names as strings.
 */
using System.Runtime.Serialization;

namespace RenneTia.Shared.DataContext
{
    /// <summary>
    /// Members of each dimension a user may see in a cube (GetDataContext).
    /// </summary>
    [DataContract]
    public class UserContext
    {
        public UserContext()
        {
        }

        public UserContext(string userName, System.Collections.Generic.IEnumerable<DimensionContext> dimensions)
        {
            UserName = userName;
            // ToArray copies the sequence into a new array, so later changes to the source do not
            // reach this object; a null sequence throws ArgumentNullException.
            DimensionsContext = System.Linq.Enumerable.ToArray(dimensions);
        }

        [DataMember] public string UserName { get; set; }
        [DataMember] public DimensionContext[] DimensionsContext { get; set; } = new DimensionContext[0];
    }

    [DataContract]
    public class DimensionContext
    {
        [DataMember] public string DimensionName { get; set; }
        [DataMember] public string[] Members { get; set; } = new string[0];
    }
}
