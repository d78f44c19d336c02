/*
 * Holds the state a style editing session works on: a collection of metadata formats, the selected
 * one, providers for formats and references, the data source document, and apply and cancel
 * callbacks. Every constructor ends up in the parameterless one, which creates the empty Formats
 * collection; the constructors that take formats then copy the given items into it. The callbacks
 * are only stored, and nothing in this class invokes them. FormatProvider is the only property
 * that raises a change notification when set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Expressions;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class StyleManager : BindableObject
    {
        /// <summary>
        /// The base is created with the Dispatcher thread context.
        /// </summary>
        public StyleManager() : base(ThreadContextType.Dispatcher)
        {
            Formats = new BindableCollection<MetadataFormat>();
        }

        public StyleManager(Action<StyleManager> applyCallback) : this()
        {
            ApplyCallback = applyCallback;
        }

        public StyleManager(Action cancelCallback) : this()
        {
            CancelCallback = cancelCallback;
        }

        /// <summary>
        /// Chains to this(), so Formats is created as with the other constructors.
        /// </summary>
        public StyleManager(Action<StyleManager> applyCallback, Action cancelCallback) : this()
        {
            ApplyCallback = applyCallback;
            CancelCallback = cancelCallback;
        }

        /// <summary>
        /// Chains to the formats constructor first, so the items are already in Formats before the
        /// callback is set.
        /// </summary>
        public StyleManager(IEnumerable<MetadataFormat> formats, Action<StyleManager> applyCallback) : this(formats)
        {
            ApplyCallback = applyCallback;
        }

        public StyleManager(IEnumerable<MetadataFormat> formats, Action cancelCallback) : this(formats)
        {
            CancelCallback = cancelCallback;
        }

        public StyleManager(IEnumerable<MetadataFormat> formats, Action<StyleManager> applyCallback, Action cancelCallback) : this(formats)
        {
            ApplyCallback = applyCallback;
            CancelCallback = cancelCallback;
        }

        public StyleManager(IEnumerable<MetadataFormat> formats) : this()
        {
            // A null sequence leaves Formats empty. Otherwise the items are added one by one, in
            // sequence order, to the existing collection rather than replacing it.
            if(formats != null)
                formats.ToList().ForEach(f => Formats.Add(f));
        }

        public IUALRefsProvider UALRefsProvider
        {
            get
            {
                return _ualRefsProvider;
            }
            set
            {
                _ualRefsProvider = value;
            }
        }

        public IVisualFormatProvider FormatProvider
        {
            get
            {
                return _formatProvider;
            }
            set
            {
                // This is the only setter here that notifies listeners; the others assign their
                // field silently.
                UpdateOnChangeAndRaise(ref _formatProvider, value, "FormatProvider");
            }
        }

        public BindableCollection<MetadataFormat> Formats
        {
            get
            {
                return _formats;
            }
            set
            {
                // Replacing the collection is allowed, including with null, and nothing here
                // rebuilds or re-notifies.
                _formats = value;
            }
        }

        public Action<StyleManager> ApplyCallback
        {
            get
            {
                return _applyCallback;
            }
            set
            {
                _applyCallback = value;
            }
        }

        public Action CancelCallback
        {
            get
            {
                return _cancelCallback;
            }
            set
            {
                _cancelCallback = value;
            }
        }

        public MetadataFormat Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Not checked against Formats, so the selection may be any MetadataFormat or null.
                _selected = value;
            }
        }

        public DataSourceDocument DatasourceDocument
        {
            get
            {
                return _dsdoc;
            }
            set
            {
                _dsdoc = value;
            }
        }

        private BindableCollection<MetadataFormat> _formats;
        private Action<StyleManager> _applyCallback;
        private Action _cancelCallback;
        private IVisualFormatProvider _formatProvider;
        private MetadataFormat _selected;
        private IUALRefsProvider _ualRefsProvider;
        private DataSourceDocument _dsdoc;
    }
}
