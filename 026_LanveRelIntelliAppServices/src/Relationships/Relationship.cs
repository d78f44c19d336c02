/*
 * Abstract base for a relationship that starts at one input selection widget. It stores only the
 * widget's document id (DID), not the widget itself. InputWidget resolves the id against an
 * environment's document table whenever it is needed.
 */
using System;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

using LanveRel.IntelliAppServices.Collections;

namespace LanveRel.IntelliAppServices.Relationships {
    public abstract class Relationship {
        protected string _inputWidgetId;

        public abstract string Key {
            get;
        }

        /// <summary>
        /// The widget is cast to IDocument to read its DID. If it does not implement IDocument, the
        /// cast yields null and reading DID throws NullReferenceException.
        /// </summary>
        public Relationship(ISelectionWidget widget) {
            if (widget == null) {
                throw Exceptions.NullReference("widget");
            }

            this._inputWidgetId = (widget as Prism.Runtime.AES.Documents.IDocument).DID;
        }

        public Relationship(string widgetId) {
            if (widgetId == null) {
                throw Exceptions.NullReference("widgetId");
            }

            this._inputWidgetId = widgetId;
        }

        public string InputWidgetId {
            get { 
                return _inputWidgetId; 
            }
        }

        /// <summary>
        /// Returns null when the id is not in env's document table or the document found is not an
        /// ISelectionWidget.
        /// </summary>
        public ISelectionWidget InputWidget(Prism.Runtime.AES.Host.Environment env) {
            if (env == null) {
                throw Exceptions.NullReference("env");
            }
            return env.RDT.FindDocument(_inputWidgetId) as ISelectionWidget;
        }

        /// <summary>
        /// Clears the stored id, after which InputWidgetId returns null.
        /// </summary>
        public virtual void Dispose() {
            this._inputWidgetId = null;
        }    
    }
}
