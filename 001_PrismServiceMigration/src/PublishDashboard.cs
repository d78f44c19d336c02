/*
 * Wraps one sheet of a desktop document as a bindable publish entry that holds a target folder, a
 * publish-request flag, a conflict state and a conflict mode. FromSource builds an entry and
 * records whether the sheet is its parent's current page. WriteTo writes a PSMX element whose
 * attributes are the folder, the title, the target document's ID and the conflict mode. It then
 * copies the title onto the target and serializes the target inside that element. Most setters
 * raise change notifications, and some of the names they use match the XML attribute constants.
 */
using System;
using System.Dynamic;
using LanveRel.InformationSourceManager.DataFormatting;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using boolean = System.Boolean;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Service.Migration
{
    public class PublishDashboard : BindableObject
    {
        /// <summary>
        /// Override has the value 0, which is the field default, so a new entry starts in Override
        /// mode.
        /// </summary>
        public enum ConflictModes : int { Override = 0, Merge, Ignore, Block }

        public const string XML_NODE_MAIN = "PSMX";

        public const string XML_ATTRIBUTE_CONFLICT_MODE = "ConflictMode";
        public const string XML_ATTRIBUTE_TITLE = "Title";
        public const string XML_ATTRIBUTE_ID = "ID";
        public const string XML_ATTRIBUTE_FOLDER = "Folder";
        public const string XML_ATTRIBUTE_IS_TO_PUBLISH = "IsPublished";


        #region Fields (6) 

        private SheetDocument _source;
        private string _folder;
        private ConflictModes _migrationMode;
        private boolean _isInConflict;
        private boolean _isActiveSheet;
        /// <summary>
        /// Starts as true, so a new entry is marked for publishing until the flag is cleared.
        /// </summary>
        private boolean _isPublishRequested = true;

        #endregion Fields 

        #region Constructors (1) 

        internal PublishDashboard(SheetDocument source)
            : base(source)
        {
            Source = source;
        }

        #endregion Constructors 

        #region Properties (7) 

        public string Folder
        {
            get { return _folder; }
            set { UpdateOnChangeAndRaise(ref _folder, value, XML_ATTRIBUTE_FOLDER); }
        }

        public boolean IsPublishRequested
        {
            get { return _isPublishRequested; }
            set { UpdateOnChangeAndRaise(ref _isPublishRequested, value, "IsPublishRequested"); }
        }

        public string Title
        {
            // The title is read from the source sheet each time, and it is empty when there is no
            // source.
            get { return Source == null ? string.Empty : (Source.Title); }
        }

        public ConflictModes ConflictMode
        {
            get { return _migrationMode; }
            set { UpdateOnChangeAndRaise(ref _migrationMode, value, XML_ATTRIBUTE_CONFLICT_MODE); }
        }

        public boolean IsInConflict
        {
            get { return _isInConflict; }
            set { UpdateOnChangeAndRaise(ref _isInConflict, value, "IsInConflict"); }
        }


        internal SheetDocument Source
        {
            get { return _source; }
            // "Title" is raised together with "Source" because the Title getter reads Source, so
            // bindings on the title refresh when the sheet changes.
            set { UpdateOnChangeAndRaise(ref _source, value, new[] { "Source", XML_ATTRIBUTE_TITLE }); }
        }

        public boolean IsActiveSheet
        {
            get { return _isActiveSheet; }
            // Unlike the other setters, this one raises no change notification.
            set { _isActiveSheet = value; }
        }

        #endregion Properties 

        #region Methods (2) 

        public static void WriteTo(PublishDashboard dboard, PrismDocument target, XmlTextWriter writer)
        {
            // All three arguments are checked before anything is written, so a null argument
            // leaves the writer untouched.
            PrismNullArgumentException.VerifyNotNull(target, "target");
            PrismNullArgumentException.VerifyNotNull(dboard, "dboard");
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            writer.WriteStartElement(XML_NODE_MAIN);
            writer.WriteAttributeString(XML_ATTRIBUTE_FOLDER, dboard.Folder ?? string.Empty);
            writer.WriteAttributeString(XML_ATTRIBUTE_TITLE, dboard.Title ?? string.Empty);
            writer.WriteAttributeString(XML_ATTRIBUTE_ID, target.DID ?? string.Empty);
            // The chosen mode is written only for entries in conflict. For example, with
            // ConflictMode set to Merge and IsInConflict false, the attribute is still "Override".
            writer.WriteAttributeString(XML_ATTRIBUTE_CONFLICT_MODE,
                                        dboard.IsInConflict
                                            ? (dboard.ConflictMode).ToString()
                                            : (ConflictModes.Override).ToString());
            // The titles are set before serialization so that the serialized target carries the
            // sheet's title. Indexing Children[0] requires the target to have at least one child.
            target.Title = dboard.Title;
            target.Children[0].Title = dboard.Title;
            // The serialized document is written as content of the open PSMX element, which is
            // closed afterwards.
            new ServicePrismDocumentWriter(target).Serialize(writer);
            writer.WriteEndElement();
        }

       

        internal static PublishDashboard FromSource(SheetDocument source)
        {
            // Requires source.Parent to be non-null. The active flag is true when the parent's
            // current page is this same sheet.
            return new PublishDashboard(source) { IsActiveSheet = source.Parent.CurrentPage == source };
        }

        #endregion Methods 
    }
}
