namespace LanveRel.Visualization.CustomControls.QuickFind
{
    using System;
    using Prism.Runtime.Base.Exceptions;

    /// <summary>
    /// Represents an item of a QFList
    /// </summary>
    public class QFItem
    {
        private object _tag;
        /// <summary>
        /// Items with equal keys share one cached node in QFList, so a later item with the same key
        /// is shown with the first item's text.
        /// </summary>
        private object _key;
        private string _text;
        private string _lowercaseText;

        /// <summary>
        /// Creates a new QFItem instance.
        /// </summary>
        /// <param name="text">Text that is shown in QFForm.</param>
        /// <param name="key">Key for item identification.</param>
        public QFItem(string text, object key)
        {
            // Text and key must be non-null, and text must not be empty. The key is used as a
            // dictionary key in the list's node cache.
            PrismNullArgumentException.VerifyNotNull(text, "text");
            PrismNullArgumentException.VerifyNotNull(key, "key");
            if (text.Length == 0)
            {
                throw new ArgumentException("QFItem cannot be construct with empty text!");
            }

            _key = key;
            _text = text;
            // Computed once with the current culture, the same rule QFFindersThread.Find uses to
            // lowercase the search term.
            _lowercaseText = _text.ToLower();
        }

        /// <summary>
        /// Creates a new QFItem instance with tag.
        /// </summary>
        /// <param name="text">Text that is shown in QFForm.</param>
        /// <param name="key">Key for item identification.</param>
        /// <param name="tag">Tag.</param>
        public QFItem(string text, object key, object tag)
            : this(text, key)
        {
            // The tag is optional and may be null.
            _tag = tag;
        }

        /// <summary>
        /// Returns the identifier of the item.
        /// </summary>
        public object Key
        {
            get { return _key; }
        }

        /// <summary>
        /// Returns the text of the item.
        /// </summary>
        public string Text
        {
            get { return _text; }
        }

        /// <summary>
        /// Returns the text of the item in lowercase.
        /// </summary>
        public string LowercaseText
        {
            get { return _lowercaseText; }
        }

        /// <summary>
        /// Gets or sets the tag of the item.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Returns the value of the "Text" property.
        /// </summary>
        /// <returns>The value of "Text"</returns>
        public override string ToString()
        {
            return Text;
        }
    }
}
