/*
 * Writes a SheetDocument as a Sheet element: page values plus a Removable attribute, then an
 * optional theme and the sheet's scope container, then every child through the writer
 * HierarchyFactory picks for it. After each widget child is written, the serialization context of
 * that widget's data source in this session has its slicers and calculated members cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common.Serialization;
using LanveRel.InformationSourceManager.Serialization;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Documents;


namespace LanveRel.InformationSharing.Serialization
{
    public class SheetDocumentWriter : PageDocumentWriter
    {
        #region Public Constants
        /// <summary>
        /// Shared with SheetDocumentReader, which reads the same attribute name back.
        /// </summary>
        public const string IsRemovableAtt = "Removable";
        #endregion

        #region Constructor
        public SheetDocumentWriter(String ssid, SheetDocument document)
            : base(ssid, document, true)
        {
            // Both constructors turn on query results and the theme by default.
            IsSavingQueryResult = true;
            StartElement = "Sheet";
            SerializeTheme = true;
        }

        public SheetDocumentWriter(String ssid, SheetDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            IsSavingQueryResult = true;
            StartElement = "Sheet";
            SerializeTheme = true;
        }

        #endregion

        #region Public Properties
        public bool SerializeTheme { get; set; }
        public bool IsSavingQueryResult { get; set; }

        #endregion

        #region Protected Methods
        protected override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
            SheetDocument sheet = ObjectToWrite as SheetDocument;

            // This text is what SheetDocumentReader later passes to GetBoolValue.
            attributes.Add(IsRemovableAtt, IobjectTools.GetStringValue(sheet.IsRemovable));
        }

        protected override void serializeChildren(string collectionName, XmlTextWriter xtw)
        {
            if (!SerializeChildren)
                return;

            xtw.WriteStartElement(collectionName);
            var manager = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager();
            for (int i = 0; i < document.Children.Count; i++)
            {
                // Each child is written with this writer's history and query-result settings.
                HierarchyFactory.GetWriter(SSID, document.Children[i], SerializationMethod.Serialize, this.ShouldSerializeHistory, IsSavingQueryResult).Serialize(xtw);
                if (document.Children[i] is LanveRel.IntelliAppServices.IWidget)
                {
                    var w = (document.Children[i] as LanveRel.IntelliAppServices.IWidget);
                    var ds = manager.GetDataSource(w);
                    Prism.Libraries.QuestionComposition.Serialization.SerializationContext ctx;
                    // Skipped when the widget has no data source or no context exists for it in
                    // this session.
                    if (ds != null &&
                        manager.SCMAP.TryGet(this.SSID, ds.DID, out ctx))
                    {
                        ctx.ClearAllSlicers();
                        ctx.ClearAllCalculatedMembers();
                    }
                }
            }

            xtw.WriteEndElement();
        }

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);
            SheetDocument sheet = ObjectToWrite as SheetDocument;
            // The theme is written only when enabled and present, and it precedes the scope
            // container, the order SheetDocumentReader reads them.
            if (SerializeTheme && sheet.Theme != null)
                sheet.Theme.Serialize(xtw);

            // Before saving, tuple values containing any dead Set are removed from the sheet's own
            // scope container, so the live document changes too.
            sheet.ScopeContainer.RemoveAll(value => value.IsTuple && value.ValueAsTuple.OfType<Set>().Any(set => set.IsDead()));


            IobjectTools.Save(sheet.ScopeContainer, xtw, SSID);
        }
        #endregion
    }
}
