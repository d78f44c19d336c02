/*
 * Holds the descriptive header of a data source: its id, title, shared id, mixed flag, creation
 * and modification values, version strings, synchronization info and data source object. It is
 * filled either by copying from a DataSourceDocument or by reading attributes from an
 * XmlTextReader. Serialize writes the same attributes back, so the constant names are the contract
 * between reading and writing. The sync info is read and written after the header attributes, and
 * Serialize needs it to be present.
 */
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using System;
using LanveRel.InformationSourceManager.Abacus.Model;
using System.Xml;
using LanveRel.InformationSourceManager.Documents;
using System.Globalization;

namespace LanveRel.InformationSourceManager
{
    public class DatasourceInfo
    {
        /// <summary>
        /// Attribute names shared by the reader constructor and Serialize; the ones whose names end
        /// in Node are also written as attributes, not elements, and SID carries the shared id.
        /// </summary>
        public const string _DataSourceShardIdAtt = "SID";
        public const string _UseOptimizerAtt = "Optimizer";
        public const string _IsMixedAtt = "Mixed";
        public const string _DataSourceIdNode = "DID";
        public const string _DatasourceName = "Name";
        public const string _DateCreatedAtt = "Created";
        public const string _LastModified = "LastModified";
        public const string _VerCreationAtt = "CreationVer";
        public const string _VerSerializationAtt = "SaveVer";
        public const string _DataSourceTitleNode = "Title";
        public const string _DataSourceDefinitionNode = "Definition";

        #region fields for BASIC DATA SOURCE DEFINITION
        private bool _isMixed;
        private SyncInfo _syncInfo;
        #endregion

        #region fields for DATA SOURCE INFO
        private DataSource _dsource;
        private long _lastModified;
        private long _creationDatetime;
        private string _creationVersion;
        private string _serializationVersion;
        #endregion

        #region fields for SINGLE MODE
        private string _sharedId = string.Empty;
        /// <summary>
        /// The string fields start empty, so a value missing from the XML reads back as an empty
        /// string rather than null.
        /// </summary>
        private string _did = string.Empty;
        private string _dstitle = string.Empty;
        #endregion

        /// <summary>
        /// Leaves every reference field null, including the sync info that Serialize needs.
        /// </summary>
        internal DatasourceInfo()
        {
        }

        /// <summary>
        ///  this constructor will copy the properties
        /// of the given data source document
        /// </summary>
        internal DatasourceInfo(DataSourceDocument dsdoc)
        {
            // SharedId, IsMixed and AbacusData are not copied and keep their defaults.
            _did = dsdoc.DID;
            _dstitle = dsdoc.Title;
            _dsource = dsdoc.DataSource;
            _lastModified = dsdoc.LastModified;
            _creationVersion = dsdoc.CreationVersion;
            _serializationVersion = dsdoc.SerializationVersion;
            _syncInfo = dsdoc.SynchronizationInfo;
            _creationDatetime = dsdoc.CreationDateTime;
        }

        internal DatasourceInfo(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");

            // MoveToAttribute finds each name on the current element, so attribute order does not
            // matter and a missing attribute leaves the field at its default.
            if (reader.MoveToAttribute(_DataSourceTitleNode))
            {
                _dstitle = reader.Value;
            }
            if (reader.MoveToAttribute(_LastModified))
            {
                // long.Parse throws FormatException on non-numeric text, so a damaged LastModified
                // or Created attribute fails the whole load.
                _lastModified = long.Parse(reader.Value);
            }
            if (reader.MoveToAttribute(_DataSourceIdNode))
            {
                _did = reader.Value;
            }
            // When the version attributes are missing, both creation and serialization get the
            // same fixed version string.
            if (reader.MoveToAttribute(_VerCreationAtt))
            {
                _creationVersion = reader.Value;
            }
            else
            {
                _creationVersion = "OLDER (21/2/08)";
            }
            if (reader.MoveToAttribute(_VerSerializationAtt))
            {
                _serializationVersion = reader.Value;
            }
            else
            {
                _serializationVersion = "OLDER (21/2/08)";
            }
            if (reader.MoveToAttribute(_DataSourceShardIdAtt))
            {
                _sharedId = reader.Value;
            }
            if (reader.MoveToAttribute(_IsMixedAtt))
            {
                // Only the exact text 1 means mixed; 0, true or any other text reads as false.
                _isMixed = reader.Value == "1";
            }
            if (reader.MoveToAttribute(_DateCreatedAtt))
            {
                _creationDatetime = long.Parse(reader.Value);
            }
            else
            {
                // A missing Created attribute falls back to the ticks of the current calendar's
                // earliest date; under the Gregorian calendar that is DateTime.MinValue, or 0
                // ticks.
                _creationDatetime = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date.Ticks;
            }

            // SyncInfo is built last, from the DID read above and the same reader.
            this._syncInfo = new SyncInfo(this._did, reader);
        }

        public LanveRel.InformationSourceManager.Abacus.Model.View AbacusData
        {
            get;
            internal set;
        }

        /// <summary>
        /// This property used in mixed (previous clustring) mode used
        /// by the transition language
        /// </summary>
        public bool IsMixed
        {
            get { return _isMixed; }
            internal set
            {
                this._isMixed = value;
            }
        }

        public SyncInfo SynchronizationInfo
        {
            get { return _syncInfo; }
            internal set { _syncInfo = value; }
        }

        /// <summary>
        /// this property will be valid only in single mode
        /// </summary>
        public string SharedId
        {
            get { return _sharedId; }
            set
            {
                // Null is stored as an empty string, so Serialize always has a string to write.
                if (value == null)
                {
                    value = string.Empty;
                }

                _sharedId = value;
            }
        }

        public string SerializationVersion
        {
            get { return _serializationVersion; }
            internal set { _serializationVersion = value; }
        }

        public long CreationDateTime
        {
            get { return _creationDatetime; }
            internal set { _creationDatetime = value; }
        }

        public string CreationVersion
        {
            get { return _creationVersion; }
            internal set { this._creationVersion = value; }
        }

        public DataSource Datasource
        {
            get { return _dsource; }
            internal set
            {
                _dsource = value;
            }
        }

        public long LastModified
        {
            get { return _lastModified; }
            internal set { this._lastModified = value; }
        }

        public string Title
        {
            get { return _dstitle; }
            internal set
            {
                _dstitle = value;
            }
        }

        /// <summary>
        /// This property is used only in single data source mode used
        /// by the transition language
        /// </summary>
        public string DID
        {
            get { return _did; }
            internal set
            {
                _did = value;
            }
        }

        /// <summary>
        /// This method will serialize the data source info to the xmltextwriter.
        /// </summary>
        public void Serialize(XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            writer.WriteAttributeString(_DataSourceTitleNode, this._dstitle);
            writer.WriteAttributeString(_DataSourceIdNode, this._did);
            writer.WriteAttributeString(_LastModified, this._lastModified.ToString());
            writer.WriteAttributeString(_VerCreationAtt, this._creationVersion);
            // Writes the running library version, not the one that was loaded, so a later read
            // reports the version that last saved the file.
            writer.WriteAttributeString(_VerSerializationAtt, Prism.Runtime.Base.CommonConstants.Version);
            writer.WriteAttributeString(_DataSourceShardIdAtt, this._sharedId);
            // Written as 1 or 0 to match what the reader constructor accepts.
            writer.WriteAttributeString(_IsMixedAtt, this._isMixed ? "1" : "0");
            writer.WriteAttributeString(_DateCreatedAtt, this._creationDatetime.ToString());

            // Throws NullReferenceException if no sync info was set, for example after the
            // parameterless constructor.
            this._syncInfo.Serialize(writer);
        }
    }
}
