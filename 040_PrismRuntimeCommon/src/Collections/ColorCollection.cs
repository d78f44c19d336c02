using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Drawing;
using System.Linq;

namespace Prism.Runtime.Common.Collections
{
    /// <summary>
    /// Colours kept in list order, with a side table that maps each name to its index in the list.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class ColorCollection : CollectionBase
    {
        // MEMBER VARIABLES
        #region PRIVATE MEMBERS

        private HybridDictionary oNames = new HybridDictionary();

        #endregion

        // CONSTRUCTORS
        #region CONSTRUCTORS

        public ColorCollection()
        {
            list = new ArrayList();
        }

        #endregion

        // PROPERTIES
        #region PROPERTIES

        //    Get the color names associated with this ColorCollection
        public string[] Names
        {
            get
            {
                String[] names = new String[oNames.Count];
                oNames.Keys.CopyTo(names, 0);
                return names;
            }
        }
        
        //    Returns if the ColorCollection is empty
        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        //    Returns the color in the ColorCollection based on its numeric index
        public Color this[int index]
        {
            get { return (Color) BGetElementAt(index); }
        }

        //    Returns the color in the ColorCollection based on its name
        public Color this[object name]
        {
            // An unknown name gives null from the HybridDictionary, and the cast to int then
            // throws NullReferenceException.
            get { return this[(int) oNames[name]]; }
        }

        public Color[] AsArray
        {
            // Throws InvalidCastException if the list holds anything other than Color.
            get { return (Color[])list.ToArray(typeof(Color)); }
        }

        #endregion

        // METHODS
        #region PUBLIC METHODS

        //    Adds a color to the ColorCollection
        public void Add(object name, Color c)
        {
            // The colour is added before the name, so a duplicate name makes oNames.Add throw
            // after the colour is already in the list and Insert has been raised.
            BAdd(c);
            // The new element is last, so its index is Count - 1; for example, a third colour gets
            // index 2.
            oNames.Add(name, Count - 1);
        }

        //    Removes a color from the ColorCollection
        public void Remove(object name)
        {
            if (oNames.Contains(name))
            {
                int index = (int) oNames[name];
                BRemoveAt(index);
                oNames.Remove(name);
                // Names that came after the removed slot shift down by one; removing index 1 from
                // 0, 1, 2 turns 2 into 1. The keys are copied first because the dictionary is
                // changed while it is walked.
                foreach (object key in new ArrayList(oNames.Keys))
                {
                    int i = (int) oNames[key];
                    if (i > index)
                        oNames[key] = i - 1;
                }
            }
        }

        //    Returns the color name associated with the given numeric index
        public string Name(int index)
        {
            // This is a linear scan; an index with no name gives an empty string.
            IDictionaryEnumerator   e = oNames.GetEnumerator();
            while (e.MoveNext())
            {
                if ((int)e.Value == index)
                    return e.Key.ToString();
            }
            return "";
        }

        //    Returns if this ColorCollection contains a specific name
        public bool Contains(object name)
        {
            return oNames.Contains(name);
        }

        //    Replaces a color with a new color
        public void Replace(object name, Color newColor)
        {
            // Replaces the colour stored at the named slot.
            BSetElementAt((int) oNames[name], newColor);
        }

        //    Clears the ColorCollection
        public void Clear()
        {
            BClear();
            oNames.Clear();
        }

        #endregion

    }
}
