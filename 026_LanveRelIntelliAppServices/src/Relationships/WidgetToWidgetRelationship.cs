/*
 * Links one input selection widget to a collection of output targets, each a
 * WidgetRelationshipOutput. Identity comes from the base class's stored input widget id, which
 * serves as both Key and the IDictionaryElement key. Widgets are resolved through an environment
 * only on demand. Dispose tears down the output collection.
 */
using System;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Collections;

namespace LanveRel.IntelliAppServices.Relationships {
    public class WidgetToWidgetRelationship : Relationship, IDictionaryElement, IDisposable {        

        #region Members

        private WidgetRelationshipOutputCollection oOutputs;

        #endregion 
        
        #region Constructors

        public WidgetToWidgetRelationship(ISelectionWidget inputWidget) : base(inputWidget) {
            this.oOutputs = new WidgetRelationshipOutputCollection();
        }

        public WidgetToWidgetRelationship(string inputWidgetId) : base(inputWidgetId) {
            this.oOutputs = new WidgetRelationshipOutputCollection();
        }

        #endregion        

        #region Properties

        /// <summary>
        /// Returns false for a null env or a null dimension. Otherwise it asks the resolved input
        /// widget whether its Selection panel contains d. If the input widget is not in env,
        /// InputWidget returns null and GetDimensions is called on null.
        /// </summary>
        public bool ContainsDimensionality(IDimension d, Prism.Runtime.AES.Host.Environment env) {
            if (env == null) {
                return false;
            }

            if (d == null) {
                return false;
            }            
            
            return ((IWidget)this.InputWidget(env)).GetDimensions(
                    PanelType.Selection).Contains(d);
        }

        /// <summary>
        /// Builds a relationship with the same input id and adds each of this relationship's
        /// outputs to it, in order.
        /// </summary>
        public WidgetToWidgetRelationship Clone() {
            WidgetToWidgetRelationship relationship = new WidgetToWidgetRelationship(
                    this.InputWidgetId
                );
            for (int i = 0; i < oOutputs.Count; i++) {
                relationship.Outputs.Add(oOutputs[i]);
            }
            return relationship;
        }

        public override string Key {
            get { 
                return _inputWidgetId; 
            }
        }

        public WidgetRelationshipOutputCollection Outputs {
            get { 
                return oOutputs; 
            }
        }        

        #endregion        

        #region IDisposable

        /// <summary>
        /// Runs the base clear first, then disposes the outputs. After this, Outputs returns null
        /// and Key returns null.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
            this.oOutputs.Dispose();
            this.oOutputs = null;
        }

        #endregion

        
        #region IDictionaryElement Members

        object IDictionaryElement.Key {
            get { return this._inputWidgetId; }
        }

        #endregion
        
    }
}
