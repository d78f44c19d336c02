/*
 * Holds the text, image, tag, type code and optional source object used to build one combo entry,
 * and keeps a list of such entries. Instances are immutable once built: the two implicit
 * conversions copy the matching properties of a TextualListItem or TreeNode and keep the source
 * object itself as OriginalItem. SIComboContainerItems can only be filled or cleared from inside
 * this assembly. Callers can index it, copy it to an array, or map tags back to entries.
 */
#region Using directives

using System;
using System.Drawing;
using Prism.Runtime.Common.Collections;
using LanveRel.Visualization.Canvas.Interfaces;

#endregion

namespace LanveRel.Visualization.Canvas.GraphicElements.ComboContainer
{
    /// <summary>
    /// Class that contains all required information when constructing a new combo element
    /// </summary>
	public class SIComboContainerItem : IItem
	{
		#region Private members declarations

		private string	oText;
		private Image	oImage;
		private object	oTag;
        private object oOriginalItem;
        private int oType;

		#endregion // Private members definitions

		#region Conversion constructors


        /// <summary>
        /// Lets a TextualListItem be passed wherever an SIComboContainerItem is expected. A null
        /// source gives null rather than an empty entry.
        /// </summary>
        public static implicit operator SIComboContainerItem(TextualListItem i)
        {
            if (i == null)
                return null;
            return new SIComboContainerItem(i.Text, i.Image, i.Tag, i.Type, i);
        }

        /// <summary>
        /// Same conversion for TreeNode. The node object is kept as OriginalItem so the caller can
        /// get back to it after a selection.
        /// </summary>
        public static implicit operator SIComboContainerItem(TreeNode i)
        {
            if (i == null)
                return null;
            return new SIComboContainerItem(i.Text, i.Image, i.Tag, i.Type, i);
        }
		#endregion // End of conversion constructors 

		#region Constructors

        public SIComboContainerItem(string text, Image image, object tag, int type)
        {
            oType = type;
            oText = text;
            oImage = image;
            oTag = tag;
        }

        public SIComboContainerItem(string text, Image image, object tag, int type, object originalItem)
        {
            oType = type;
            oText = text;
            oImage = image;
            oTag = tag;
            oOriginalItem = originalItem;
        }

		/// <summary>
		/// This and the shorter constructors leave oType at 0 and OriginalItem null. Unset image
		/// and tag stay null.
		/// </summary>
		public SIComboContainerItem(string text, Image image, object tag) 
		{
			oText = text;
			oImage = image; 
			oTag = tag;		
		}

		public SIComboContainerItem(string text, object tag) 
		{
			oText = text;
			oTag = tag;		
		}

		public SIComboContainerItem(string text, Image image) 
		{
			oText = text;
			oImage = image;
		}

		public SIComboContainerItem(string text)
		{ oText = text; }


		#endregion // End of constructors

		#region Public properties

        public string Text { get{ return oText; } }
        public int Type { get { return oType; } }
		public Image Image { get{ return oImage; } }
		public object Tag { get{ return oTag; } }		
        public object OriginalItem { get { return oOriginalItem; } }

		#endregion // End of public properties

	} // End of class SIComboContainerItem



    /// <summary>
    /// Collection of SIComboContainerItem
    /// </summary>
    public class SIComboContainerItems : CollectionBase
    {

        #region Constructors

		/// <summary>
		/// Internal constructor, so only code in this assembly can create the collection. The base
		/// class's list field is replaced with a fresh ArrayList.
		/// </summary>
		internal SIComboContainerItems() 
		{
			list = new System.Collections.ArrayList();
		}
        #endregion // End of constructors

        #region Public properties

        /// <summary>
        /// The as cast yields null instead of throwing if a stored object is not an
        /// SIComboContainerItem.
        /// </summary>
        public SIComboContainerItem this[int index] { get { return BGetElementAt(index) as SIComboContainerItem; } }
        public bool IsEmpty { get { return list.Count == 0; } }
        /// <summary>
        /// Copies the entries into a new typed array, so changing the array does not change the
        /// collection.
        /// </summary>
        public SIComboContainerItem[] ToArray { get { return list.ToArray(typeof(SIComboContainerItem)) as SIComboContainerItem[]; } }
        #endregion // End of public properties

        #region Public methods

		/// <summary>
		/// Returns a hashtable that maps each element tag in the collection with the corresponding item.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Hashtable GetTagsTable()
		{
			System.Collections.Hashtable			ht = new System.Collections.Hashtable(Count);

			for(int i=0; i<Count; i++)
			{
				// Entries with a null Tag are left out of the table, so an empty collection or an
				// all-null-tag collection gives an empty table.
				if (this[i].Tag != null)
				{
					// Hashtable.Add throws ArgumentException if two entries share an equal tag.
					// Tags must therefore be unique among non-null values.
					ht.Add(this[i].Tag, this[i]);
				}
			}			                
			
			return ht;
		}


		#endregion // End of public methods

		#region internal methods

		internal void Add(SIComboContainerItem item)
		{ BAdd(item); }

		/// <summary>
		/// Adds in array order. A null array throws, and null elements are passed on to BAdd
		/// unchanged.
		/// </summary>
		internal void Add(SIComboContainerItem[] items)
		{
			for (int i=0; i<items.Length; i++)
				BAdd(items[i]);
		}

		internal void Clear()
		{ BClear();	}

        #endregion // End of internal methods

    } // End of class SIComboContainerItems

}
