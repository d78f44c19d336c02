/*
 * Holds per-document sharing and saving settings: author and viewer access lists, a set of viewer
 * restrictions, save flags and an optional publish request element. The boolean and PublishXml
 * properties raise change notification through the BindableObject base. GetRightsFor resolves a
 * user's access by checking authors before viewers. Serialize writes a PrismDocumentSettings
 * element with attributes, the rights children and an optional Settings.PublishRequest child.
 * Deserialize reads these back in the same order and expects the reader to be positioned on that
 * element.
 */
using System;
using System.Xml;
using System.Xml.Linq;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online.Contacts;

using Prism.Runtime.Base;

namespace LanveRel.InformationSharing.Documents
{
    public class PrismDocumentSettings : BindableObject
    {
        #region --- CONSTS ---
        /// <summary>
        /// Defaults applied by the parameterless constructor.
        /// </summary>
        private const bool  constSaveLoginCredentials = true;
        private const bool constSaveRawData = true;
        #endregion --- CONSTS ---
        #region --- FIELDS ---

        Rights _rightAuthors;
        Rights _rightViewers;
        PrismViewerRights _viewerRights;
        private bool _saveLoginCredentials;
        private bool _saveRawData;
        bool _saveRepository;

        private XElement _publishXml;
        private string _freeFriend = string.Empty;
        /// <summary>
        /// Initialised to true for every constructor; Deserialize overwrites it only when the
        /// attribute is present.
        /// </summary>
        internal bool _isSavingQueryResult = true;
        private bool _isSheetScopeShared;

        #endregion --- FIELDS ---

        #region --- CONSTRUCTORS ---

        /// <summary>
        /// Default settings: both rights lists are created with Rights(true, null), a fresh viewer
        /// rights set is created, and every save flag is true.
        /// </summary>
        public PrismDocumentSettings()
            : base(ThreadContextType.Current)
        {
            this._rightAuthors = new Rights(true, null);
            this._rightViewers = new Rights(true, null);
            this._viewerRights = new PrismViewerRights();
            this._saveLoginCredentials = constSaveLoginCredentials;
            this._saveRawData = constSaveRawData;
            this._saveRepository = true;
        }

        /// <summary>
        /// Stores the given objects as they are. _saveRepository and _isSheetScopeShared keep their
        /// field defaults of false, _publishXml stays null, and _isSavingQueryResult keeps its
        /// initializer value true.
        /// </summary>
        public PrismDocumentSettings(Rights rightauthors, Rights rightviewers, PrismViewerRights viewerrights, bool savelogincredentials, bool saverawdata)
            : base(ThreadContextType.Current)
        {
            this._rightAuthors = rightauthors;
            this._rightViewers = rightviewers;
            this._viewerRights = viewerrights;
            this._saveLoginCredentials = savelogincredentials;
            this._saveRawData = saverawdata;
        }

        /// <summary>
        /// Reads the whole element during construction; the reader must already be on the
        /// PrismDocumentSettings element.
        /// </summary>
        public PrismDocumentSettings(XmlTextReader reader)
            : base(ThreadContextType.Current)
        {
            this.Deserialize(reader);
        }

        internal DocumentRight GetRightsForRunningUser(out bool isExplicit)
        {
            // Looks up the running user by the e-mail in the license info.
            return GetRightsFor(OxygenLicense.Instance.Info.Email, out isExplicit);
        }
        /// <summary>
        /// Authors take precedence, so an e-mail in both lists gets Author. isExplicit is true only
        /// when the match came from the named list rather than the EveryOne flag. For example,
        /// authors with EveryOne false that contain the e-mail give Author with isExplicit true,
        /// while authors with EveryOne true give Author with isExplicit false. With no match in
        /// either list the result is Denied and isExplicit stays false.
        /// </summary>
        internal DocumentRight GetRightsFor(string email, out bool isExplicit)
        {
            isExplicit = false;

            if (_rightAuthors.EveryOne || _rightAuthors.Contains(email))
            {
                isExplicit = !_rightAuthors.EveryOne;
                return DocumentRight.Author;
            }
            else if (_rightViewers.EveryOne || _rightViewers.Contains(email))
            {
                isExplicit = !_rightViewers.EveryOne;
                return DocumentRight.Viewer;
            }
            return DocumentRight.Denied;
        }

        #endregion --- CONSTRUCTORS ---

        #region --- PROPERTIES ---

        public XElement PublishXml
        {
            get { return _publishXml; }
            set { UpdateOnChangeAndRaise(ref _publishXml, value, "PublishXml"); }
        }

        public bool IsSheetScopeShared
        {
            get { return _isSheetScopeShared; }
            set
            {
                // Assigning the current value returns early, so no change notification is raised;
                // the other boolean setters follow the same pattern.
                if (value == _isSheetScopeShared)
                {
                    return;
                }
                _isSheetScopeShared = value;
                RaisePropertyChanged("IsSheetScopeShared");
            }
        }

        public PrismViewerRights ViewerRights
        {
            get { return _viewerRights; }
            // Unlike the boolean settings, replacing ViewerRights raises no change notification.
            internal set { _viewerRights = value; }
        }

        public bool SaveRepository
        {
            get { return _saveRepository; }
            set
            {
                if (_saveRepository == value)
                {
                    return;
                }

                _saveRepository = value;
                RaisePropertyChanged("SaveRepository");
            }
        }

        public bool IsSavingQueryResult
        {
            get { return _isSavingQueryResult; }

            set
            {
                if (_isSavingQueryResult == value)
                {
                    return;
                }

                _isSavingQueryResult = value;
                RaisePropertyChanged("IsSavingQueryResult");
            }
        }

        public bool SaveLoginCredentials
        {
            get { return _saveLoginCredentials; }
            set
            {
                if (_saveLoginCredentials == value)
                {
                    return;
                }

                _saveLoginCredentials = value;
                RaisePropertyChanged("SaveLoginCredentials");
            }
        }

        public bool SaveRawData
        {
            get { return _saveRawData; }
            set
            {
                if (_saveRawData == value)
                {
                    return;
                }

                _saveRawData = value;
                RaisePropertyChanged("SaveRawData");
            }
        }

        #endregion --- PROPERTIES ---
        #region --- METHODS ---

        /// <summary>
        /// Copies the two rights lists, the viewer rights and the credential and raw data flags
        /// through the five-argument constructor. SaveRepository, IsSheetScopeShared,
        /// IsSavingQueryResult and PublishXml are not copied and take that constructor's defaults.
        /// </summary>
        public PrismDocumentSettings Clone()
        {
            PrismDocumentSettings ret = new PrismDocumentSettings(
                this._rightAuthors.Clone(),
                this._rightViewers.Clone(),
                this._viewerRights.Clone(),
                this._saveLoginCredentials,
                this._saveRawData);
            return ret;
        }

        public void Deserialize(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");

            if (!reader.Name.Equals("PrismDocumentSettings"))
            {
                throw DeserializationException.Generate(reader.Name, "PrismDocumentSettings");
            }

            // Each attribute is optional, and an absent one leaves the current field value. These
            // three use bool.Parse, which reads the True/False text that bool.ToString writes and
            // throws FormatException on any other text.
            if (reader.MoveToAttribute("SaveLoginCredentials"))
            {
                this._saveLoginCredentials = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("SaveRawData"))
            {
                this._saveRawData = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("SaveRep"))
            {
                this._saveRepository = bool.Parse(reader.Value);
            }

            if (reader.MoveToAttribute("IsSheetScopeShared"))
            {
                // This flag and the next are stored as 1/0; any value other than "1" reads as
                // false.
                _isSheetScopeShared = reader.Value == "1";
            }

            if (reader.MoveToAttribute("IsSavingQueryResult"))
            {
                _isSavingQueryResult = reader.Value == "1";
            }

            // The children are read in the order Serialize writes them: authors, then viewers,
            // then viewer rights. PrismViewerRights.Deserialize performs its own Read to step onto
            // its element.
            this._rightAuthors = new Rights();
            this._rightAuthors.Deserialize(reader);
            this._rightViewers = new Rights();
            this._rightViewers.Deserialize(reader);
            this._viewerRights = new PrismViewerRights();
            this._viewerRights.Deserialize(reader);

            // Steps to the node after the rights. If it is the optional publish request wrapper,
            // the next Read moves inside, the inner element is loaded into _publishXml, and a
            // further Read moves on.
            reader.Read();
            if (reader.Name.Equals("Settings.PublishRequest"))
            {
                reader.Read();
                _publishXml = reader.ReadXElement();
                reader.Read();
            }

            reader.Read();
        }

        public void Serialize(XmlTextWriter writer)
        {
            writer.WriteStartElement("PrismDocumentSettings");

            // bool.ToString writes True/False, which bool.Parse in Deserialize reads back.
            writer.WriteAttributeString("SaveLoginCredentials", this._saveLoginCredentials.ToString());
            writer.WriteAttributeString("SaveRawData", this._saveRawData.ToString());
            writer.WriteAttributeString("SaveRep", this._saveRepository.ToString());
            writer.WriteAttributeString("IsSheetScopeShared", _isSheetScopeShared ? "1" : "0");
            writer.WriteAttributeString("IsSavingQueryResult", _isSavingQueryResult ? "1" : "0");

            this._rightAuthors.Serialize(writer);
            this._rightViewers.Serialize(writer);
            this._viewerRights.Serialize(writer);

            // The publish request is wrapped in its own element and written only when set,
            // matching the optional check in Deserialize.
            if (_publishXml != null)
            {
                writer.WriteStartElement("Settings.PublishRequest");
                _publishXml.WriteTo(writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        #endregion --- METHODS ---
    }
}
