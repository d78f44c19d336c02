/*
 * Holds a single QuestionDocument inside a tool document and lets callers find that host again
 * through the environment. The constructor passes to its base the same type-derived id that
 * GetDocument looks up in env.RDT. ClearQuestion empties the hosted question but keeps the same
 * instance.
 */
using System;
using System.Windows.Forms;

using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.Commands;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Commands;

using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES;

using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Tools;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.UalClient;

namespace LanveRel.InformationSharing.Documents
{
    public class QuestionHostDocument : ToolDocument
    {
        /// <summary>
        /// The type's full name serves as the document id, so the constructor and GetDocument
        /// always agree on the key.
        /// </summary>
        private static string cDocumentId = typeof(QuestionHostDocument).ToString();

        private QuestionDocument oQuestionDocument;
        public QuestionHostDocument(global::Prism.Runtime.AES.Host.Environment env)
            : base(env, cDocumentId)
        {
            // The question is created once, with this host as its parent, and no shown code
            // replaces it, so Question always returns this instance.
            this.oQuestionDocument = new QuestionDocument("HostedQuestion",this);
        }

        public QuestionDocument Question
        {
            get
            {
                return this.oQuestionDocument;
            }
        }

        public static QuestionHostDocument GetDocument(global::Prism.Runtime.AES.Host.Environment env)
        {
            if (env == null)
            {
                throw new NullReferenceException("Non null params");
            }

            // The as cast yields null when nothing is stored under the id or the stored document
            // is not a QuestionHostDocument.
            return env.RDT.GetDocument(cDocumentId) as QuestionHostDocument;
        }

        public void ClearQuestion()
        {
       
            // Only the question's children are cleared; the QuestionDocument itself survives, so
            // references obtained from Question stay valid.
            this.Question.ClearChildDocuments();
        }
       
    }
}
