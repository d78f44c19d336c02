using System;
using System.Collections.Generic;
using System.Drawing;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    /// <summary>
    /// A data item in an SIList. It keeps its own index and selection flag and reports changes to
    /// its list.
    /// </summary>
    public class TextualListItem : IDisposable, ICloneable, IItem
    {
        public Action<TextualListItem, TextualListItemElement, ExtendedGraphics> OwnerDrawHandler { get; set; }
        #region Field members
        string oTrimmedHint;
        SIList oList;
        bool oSelected;
        int oIndex;
        string oText;
        Image oImage;
        object oTag;
        int oImageIndex = -1;
        int oType;
        /// <summary>
        /// Property to allow calculating of the width once and the reusing to improve performance
        /// </summary>
        int oCaptionWidth = 0;

        #endregion

        #region Construction
        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        public TextualListItem()
        {

        }
        /// <summary>
        /// Creates a nww instance of this class
        /// </summary>
        /// <param name="text"></param>
        public TextualListItem(string text) : this()
        {
            oText = text;
        }
        /// <summary>
        /// Creates a nww instance of this class
        /// </summary>
        /// <param name="text"></param>
        /// <param name="tag"></param>
        public TextualListItem(string text, object tag) : this(text)
        {
            oTag = tag;
        }
        /// <summary>
        /// Creates a nww instance of this class
        /// </summary>
        /// <param name="text"></param>
        /// <param name="image"></param>
        public TextualListItem(string text, Image image) : this(text)
        {
            oImage = image;
        }
        /// <summary>
        /// Creates a nww instance of this class
        /// </summary>
        /// <param name="text"></param>
        /// <param name="image"></param>
        /// <param name="tag"></param>
        public TextualListItem(string text, Image image, object tag) : this(text, tag)
        {
            oImage = image;
        }
        #endregion

        internal string TrimmedHint
        {
            get { return this.oTrimmedHint; }
            set { this.oTrimmedHint = value; }
        }

        public int CaptionWidth
        {
            get { return this.oCaptionWidth; }
            set { this.oCaptionWidth = value; }
        }

        public int Type
        {
            get { return this.oType; }
            set { this.oType = value; }
        }

        #region Properties

        /// <summary>
        /// Gets or sets if this item has to be painted selected or not
        /// </summary>
        public bool Selected
        {
            get { return oSelected; }
            set
            {
                // Setting the same value does nothing, so no selection event fires for it.
                if (oSelected == value) return;

                if (value)
                    this.Select();
                else
                    this.DeSelect();
            }
        }

        /// <summary>
        /// Gets or sets the image index associated with this item
        /// </summary>
        public int ImageIndex
        {
            get { return oImageIndex; }
            set
            {
                this.oImageIndex = value;
                // The image is looked up only when attached to a list and the index is in range;
                // otherwise the current image stays.
                if (oList != null)
                    if (oImageIndex > -1 && oImageIndex < oList.ImageList.Count)
                        oImage = oList.ImageList[value];
            }
        }

        /// <summary>
        /// Gets or sets the tag associated with this item
        /// </summary>
        public object Tag
        {
            get { return oTag; }
            set { oTag = value; }
        }

        /// <summary>
        /// Gets if this item has an asscociated image.
        /// </summary>
        public bool HasImage
        {
            get { return oImage != null; }
        }

        /// <summary>
        /// Gets the image associated with this item.
        /// </summary>
        public Image Image
        {
            get { return oImage; }
            set { oImage = value; }
        }

        /// <summary>
        /// Gets or sets the text that this item displays.
        /// </summary>
        public string Text
        {
            get { return oText; }
            set
            {
                if (value == null)
                    oText = string.Empty;
                else
                    oText = value;
               // Resetting the width makes the next row assignment re-measure the text.
               this.oCaptionWidth = 0;
                if (TextChanged != null)
                    TextChanged(this, new EventArgs());
            }
        }

        

        /// <summary>
        /// Gets the index, that is the position, of this item within the canvasses listview
        /// </summary>
        public int Index
        {
            get { return oIndex; }
        }

        /// <summary>
        /// Gets the list that is hosting this item. See the <see cref="SIList"/> class.
        /// </summary>
        public SIList List
        {
            get { return oList; }
        }

        /// <summary>
        /// Gets the item next to this item. If there is none return null.
        /// </summary>
        public TextualListItem NextItem
        {
            get
            {
                TextualListItem item = null;
                if (oList != null)
                    if (oIndex < oList.Items.Count - 1)
                        item = oList.Items[oIndex + 1];
                return item;
            }
        }

        /// <summary>
        /// Gets the item before this item. If there is none return null.
        /// </summary>
        public TextualListItem PrevItem
        {
            get
            {
                TextualListItem item = null;
                if (oList != null)
                    if (oIndex > 0)
                        item = oList.Items[oIndex - 1];
                return item;
            }
        }

        /// <summary>
        /// Returns true, if this item is placed after the item specified by the given param.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsAfter(TextualListItem item)
        {
            // Both IsAfter and IsBefore throw on null. IsBefore also returns true for the item
            // itself.
            if (item == null) throw new NullReferenceException();
            return oIndex > item.Index;
        }

        /// <summary>
        /// Returns true, if this item is placed before the item specified by the given param.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsBefore(TextualListItem item)
        {
            return !IsAfter(item);
        }

        #endregion


        /// <summary>
        /// Sets the selection status of this item.
        /// </summary>
        /// <param name="flag">If the item is to be marked as selected
        /// or not</param>
        internal virtual void SetSelection(bool flag)
        {
            oSelected = flag;
        }

        internal void SetIndex(int index)
        {
            oIndex = index;
        }

        /// <summary>
        /// On attach, an item that was already selected is reported to the new list, and its image
        /// is taken again from the list's image list.
        /// </summary>
        internal void SetListView(SIList list)
        {
            oList = list;
            if (list == null) return;
            if (Selected)
                if (!list.SelectedItems.Contains(this))
                    list.TriggerSelectionChanged(this, true);
            if (oImageIndex > -1 && oImageIndex < oList.ImageList.Count)
                if (oImage != oList.ImageList[oImageIndex])
                    oImage = oList.ImageList[oImageIndex];
        }

        /// <summary>
        /// Select and DeSelect return early when the state does not change, so the list is notified
        /// only on a real change.
        /// </summary>
        public void ToggleSelection()
        {
            if (oSelected)
                DeSelect();
            else
                Select();
        }

        public void Select()
        {
            if (oSelected) return;
            oSelected = true;
            if (oList != null)
                oList.TriggerSelectionChanged(this, true);
        }

        public void DeSelect()
        {
            if (!oSelected) return;
            oSelected = false;
            if (oList != null)
                oList.TriggerSelectionChanged(this, false);
        }

        /// <summary>
        /// Removes this item from the collection.
        /// </summary>
        public void Remove()
        {
            Remove(true);
        }

        /// <summary>
        /// A detached item is disposed directly; an attached item is removed through the list's
        /// collection.
        /// </summary>
        public void Remove(bool flag)
        {
            if (!flag) return;
            if (oList != null)
                oList.Items.Remove(this);
            else
                Dispose();
        }

        /// <summary>
        /// Event that is invoked when the text of the item is changed
        /// </summary>
        public event EventHandler TextChanged;

        public override string ToString()
        {
            return oText;
        }

        public virtual object Clone()
        {
            // The clone copies the text, image and tag only; it is unselected, has no list and has
            // no owner-draw handler. The text must not be null.
            return new TextualListItem((string)oText.Clone())
            {
                Image = oImage, Tag = oTag,
            };
        }

        public void Dispose()
        {
            this.oTag = null;
            this.oList = null;
            this.oImage = null;
        }
    }
}
