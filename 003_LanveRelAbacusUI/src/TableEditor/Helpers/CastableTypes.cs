/*
 * Decides whether a value of one type can go into a column of another by placing known types in
 * families. The major number is the family: string 1, whole numbers 2.0, fractional numbers 2.1,
 * DateTime 3. The minor number ranks types within a family. A cast counts as allowed only within
 * one family from an equal or lower rank. The table is built once on the first call and shared by
 * all callers through a static field.
 */
using System;
using System.Collections.Generic;

namespace LanveRel.Abacus.UI.TableEditor.Helpers
{
    public class CastableTypes
    {
        #region Inner classes

        /// <summary>
        /// A pair of family and rank numbers. Its comparison operators deliberately ignore order
        /// across families.
        /// </summary>
        private class Hierarchy
        {
            #region Members

            private int _major;
            private int _minor;

            #endregion

            #region Constructors

            public Hierarchy(int major, int minor)
            {
                _major = major;
                _minor = minor;
            }

            #endregion

            #region Properties

            public int Major
            {
                get { return _major; }
                set { _major = value; }
            }

            public int Minor
            {
                get { return _minor; }
                set { _minor = value; }
            }

            #endregion

            #region Functions

            public override string ToString()
            {
                return _major + "." + _minor;
            }

            /// <summary>
            /// Returns false for different majors, so for string (1.0) and int (2.0) both &lt;= and
            /// &gt;= give false. Within a family only the minors are compared.
            /// </summary>
            public static bool operator <=(Hierarchy h1, Hierarchy h2)
            {
                if (h1.Major != h2.Major)
                {
                    return false;
                }
                else
                {
                    return (h1.Minor <= h2.Minor);
                }
            }

            public static bool operator >=(Hierarchy h1, Hierarchy h2)
            {
                if (h1.Major != h2.Major)
                {
                    return false;
                }
                else
                {
                    return (h1.Minor >= h2.Minor);
                }
            }

            #endregion
        }

        #endregion

        #region Members

        /// <summary>
        /// Stays null until the first IsCastable call that gets past the identical-type and object
        /// shortcuts, and then holds seven entries.
        /// </summary>
        private static Dictionary<Type, Hierarchy> _typeHierarchies;

        #endregion

        #region Constructors

        #endregion

        #region Functions

        public static bool IsCastable(Type t1, Type t2)
        {
            // Identical types, or object on either side, are accepted before the table is even
            // built.
            if (t1 == t2) { return true; }
            if (t1 == typeof(object) || t2 == typeof(object)) { return true; }
            if (_typeHierarchies == null)
            {
                _typeHierarchies = new Dictionary<Type, Hierarchy>();
                _typeHierarchies.Add(typeof(string), new Hierarchy(1, 0));
                _typeHierarchies.Add(typeof(int), new Hierarchy(2, 0));
                _typeHierarchies.Add(typeof(long), new Hierarchy(2, 0));
                _typeHierarchies.Add(typeof(double), new Hierarchy(2, 1));
                _typeHierarchies.Add(typeof(float), new Hierarchy(2, 1));
                _typeHierarchies.Add(typeof(decimal), new Hierarchy(2, 1));
                _typeHierarchies.Add(typeof(DateTime), new Hierarchy(3, 0));
            }
            // Types outside the table, such as bool or Guid, are treated as castable to and from
            // anything.
            if (!_typeHierarchies.ContainsKey(t1) || !_typeHierarchies.ContainsKey(t2)) { return true; }
            // For example, int to double gives 2.0 <= 2.1, which is true, and double to int gives
            // 2.1 <= 2.0, which is false. Int to long and long to int both give 2.0 <= 2.0, which
            // is true, and string to DateTime fails because the majors differ.
            return _typeHierarchies[t1] <= _typeHierarchies[t2];//if t1 <= t2 he's castable to him (int is castable to long, but not the other way around)
        }

        #endregion
    }
}
