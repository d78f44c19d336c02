/*
 * Replaces the set attached to a set-consuming document and remembers the old one so the change
 * can be undone, redone and stored with the command data. Callers pass the new set through Execute
 * or SilentExecute, which store it with SetValue before the base run. ExecutionBody swaps the set
 * in and can trigger an element refresh. Undo and Redo replay a clone with the saved set and with
 * history turned off. The serialization hooks write each non-null set as a data-source tag plus a
 * linked set payload, so the set can be rebuilt later.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Serialization;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager,CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class AttachSetCommand : DocCommand
    {
        public const string Key = "ISetConsumer.AttachSet";

        /// <summary>
        /// Captured from the document during ExecutionBody. It stays null until the command has run
        /// or been deserialized.
        /// </summary>
        private Set oPreviousSet;
        /// <summary>
        /// Set to assign. It is supplied through SetValue before the base execute path runs
        /// ExecutionBody.
        /// </summary>
        private Set oNewSet;

        /// <summary>
        /// Dictionary keys used when serializing: one key holds the set payload and one holds the
        /// data-source tag, for both the previous set and the new set.
        /// </summary>
        public const string _PrevSetKey = "PS";
        public const string _NewSetKey = "NS";
        public const string _PrevDatasourceKey = "PDS";
        public const string _NewDatasourceKey = "NDS";

        #region Construction
        public AttachSetCommand(IContext document)
            : base(document)
        {
            // Any document that is not an ISetConsumer is rejected here, so the cast in
            // ExecutionBody cannot fail.
            if (!(document is ISetConsumer))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(ISetConsumer));
            }
            SupportUndo = true;
        }

        public AttachSetCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is ISetConsumer))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(ISetConsumer));
            }
            SupportUndo = true;
        }
        #endregion

        #region Commad executors
        #region Setter method
        /// <summary>
        /// This only stores the set; the document is not touched until the command executes.
        /// </summary>
        public void SetValue(Set s)
        {
            this.oNewSet = s;
        }
        #endregion

        #region Base executors
        public void Execute(Set s)
        {
            SetValue(s);
            base.Execute();
        }

        public void SilentExecute(Set s)
        {
            SetValue(s);
            base.SilentExecute();
        }
        #endregion
        #endregion

        #region Command body
        #region ExecuteBody and UndoBody
        public override void ExecutionBody()
        {
            ISetConsumer doc = (ISetConsumer)Document;

            //encapsule
            this.oPreviousSet = doc.Set;
            doc.Set = oNewSet;

            //auto-refresh
            if (doc.AutoRefreshOnSetAssignment)
            {
                global::LanveRel.IntelliAppServices.RefreshCommand refresh =
                doc.CreateContextCommand("IntelliApp_RefreshElement") as global::LanveRel.IntelliAppServices.RefreshCommand;

                refresh.UpdatePrismMetadata = false;
                refresh.IsUpdatingDatasource = true;
                refresh.Execute();
            }

        }

        public override void Undo()
        {
            // Undo does not restore the field directly. It executes a clone with the saved
            // previous set, and turns undo off on the clone so the replay adds no new history
            // entry.
            AttachSetCommand undocmd = Clone() as AttachSetCommand;
            undocmd.SupportUndo = false; //avoid command from keeping history
            undocmd.Execute(oPreviousSet);
        }

        public override void Redo()
        {
            // Redo reapplies the new set the same way: through a clone with undo off.
            AttachSetCommand cmd = Clone() as AttachSetCommand;
            cmd.SupportUndo = false; //avoid command from keeping history
            cmd.Execute(oNewSet);
        }
        #endregion
        public Set NewSet
        {
            get { return this.oNewSet; }
        }

        public Set PreviousSet
        {
            get { return this.oPreviousSet; }
        }

        #region Serialization
        /// <summary>
        /// Nothing is written for a null set, so a missing key later reads back as null. The parent
        /// data source's Tag goes under dsdidkey. SetWriter serializes the set as a link, using a
        /// context from SCMAP.GenerateSC().
        /// </summary>
        private void SerializeSet(GenericDictionary cmdata, Set s,string dsdidkey,string setkey)
        {
            if (s != null)
            {
                string dsdid = s.Dimensionality.ParentDataSource.Tag;
                InformationSourceManagerDocument.GetManager().GetDataSource(s.Dimensionality.ParentDataSource);

                cmdata.Add(dsdidkey, dsdid);
                SetWriter wr = new SetWriter();
                cmdata.Add(setkey, wr.Write(s, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(), SerializationType.LINK));
            }
        }

        /// <summary>
        /// Both keys must be present; otherwise null is returned. The data source is looked up by
        /// its stored tag, and a SetReader built from that source's session and name reads the
        /// payload back as a Set.
        /// </summary>
        private Set DeserializeSet(GenericDictionary cmdata, string dsdidkey, string setkey)
        {
            Set set = null;
            if (cmdata.ContainsKey(setkey) && cmdata.ContainsKey(dsdidkey))
            {
                InformationSourceManager.Documents.DataSourceDocument dsdocument =
                    InformationSourceManagerDocument.GetManager().GetDataSource(cmdata[dsdidkey]);
                SetReader rd = new SetReader(dsdocument.Parent.UalSession, dsdocument.DataSource.Name);
                set = rd.Read(cmdata[setkey], InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC()) as Set;
            }
            return set;
        }

        /// <summary>
        /// The previous set and the new set use separate key pairs, so either one can be absent
        /// without affecting the other.
        /// </summary>
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            SerializeSet(cmdata, oPreviousSet, _PrevDatasourceKey, _PrevSetKey);
            SerializeSet(cmdata, oNewSet, _NewDatasourceKey, _NewSetKey);
        }

        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            oPreviousSet = DeserializeSet(cmdata, _PrevDatasourceKey, _PrevSetKey);
            oNewSet = DeserializeSet(cmdata, _NewDatasourceKey, _NewSetKey);
        }
        #endregion

        #region Clone
        /// <summary>
        /// The clone carries only the document and its set fields start empty, which is why Undo
        /// and Redo pass the set explicitly.
        /// </summary>
        public override object Clone()
        {
            return new AttachSetCommand(_document);
        }
        #endregion
        #endregion
    }
}
