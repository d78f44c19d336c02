/*
 * Describes one target of a widget relationship. It holds the output widget's document id, the
 * panel axis the link applies to, and an optional DimensionLink. The id serves as the element's
 * key both publicly and through IDictionaryElement, so an output collection can look targets up by
 * widget. The widget itself is resolved from an environment only when OutputWidget is called.
 */
using System;

using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Relationships {
    
    public class WidgetRelationshipOutput : IDictionaryElement, IDisposable {                

        #region Members

        private string oOutputWidgetId;
        private PanelType oAxis;
        private DimensionLink _dlink;

        #endregion 
        
        #region Constructors

        /// <summary>
        /// Reads the DID through an IDocument cast. A widget that is not an IDocument throws
        /// NullReferenceException here. Axis keeps PanelType's default until set.
        /// </summary>
        public WidgetRelationshipOutput(IWidget outputWidget) {

            if (outputWidget == null) {
                throw new NullReferenceException("Non null params");
            }

            this.oOutputWidgetId = (outputWidget as Prism.Runtime.AES.Documents.IDocument).DID;

        }

        public WidgetRelationshipOutput(IWidget outputWidget, PanelType axis) : this(outputWidget){            
            this.oAxis = axis;
        }

        public WidgetRelationshipOutput(IWidget outputWidget, PanelType axis, DimensionLink dlink) : this(outputWidget) {                
            this.oAxis = axis;
            this._dlink = dlink;
        }

        /// <summary>
        /// Takes the id exactly as given, with no null or empty check. RelationshipsReader uses
        /// this overload, passing a null DimensionLink.
        /// </summary>
        public WidgetRelationshipOutput(string outputWidgetId, PanelType axis, DimensionLink dlink) {
                        
            this.oOutputWidgetId = outputWidgetId;
            this.oAxis = axis;
            this._dlink = dlink;

        }
        #endregion        

        #region Properties

        public DimensionLink DimensionLink {
            get { return _dlink; }
            set { _dlink = value; }
        }

        /// <summary>
        /// Returns null if the id is missing from env's document table or the document found is not
        /// an IWidget.
        /// </summary>
        public IWidget OutputWidget(Prism.Runtime.AES.Host.Environment env) {
            if (env == null) {
                throw Exceptions.NullReference("env");
            }
            
            return env.RDT.FindDocument(oOutputWidgetId) as IWidget;
        }

        public string Key {
            get {
                return oOutputWidgetId;
            }
        }

        public PanelType Axis {
            get { return oAxis; }
            set { oAxis = value; }
        }

        #endregion        

        #region IDisposable Members

        public void Dispose() {
        }

        #endregion

        #region IDictionaryElement Members

        /// <summary>
        /// Returns the same value as the public Key property.
        /// </summary>
        object Prism.Runtime.Common.Collections.IDictionaryElement.Key {
            get { return this.oOutputWidgetId; }
        }

        #endregion
    }
}
