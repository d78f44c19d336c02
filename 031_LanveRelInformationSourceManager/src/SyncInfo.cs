/*
 * Holds one data source's synchronization settings and decides when an automatic synchronization
 * is due. The settings are the mode, the option, the last-sync and last-try timestamps, and a
 * scope of filter sets plus an optional time range. An instance is either built from a live
 * DataSourceDocument or rebuilt from XML attributes keyed by the document id. When rebuilt, the
 * document is looked up lazily on first use. ShouldSynchronize combines the mode with the database
 * file's write time. The nested SyncScope converts its sets and TimeScope into a SlicerCollection,
 * whose time range can depend on the host's last-sync timestamp and SyncOption. Serialize and
 * Deserialize use the same attribute names and element order, so changes to one must be mirrored
 * in the other.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Globalization;
using Prism.Runtime.Common;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Serialization;
using LanveRel.InformationSourceManager.Documents;
using System.IO;

namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// Information source synchronization logic and settings
    /// </summary>
    public class SyncInfo
    {
        /// <summary>
        /// Synchronization mode
        /// </summary>
        public enum SynchronizationMode : int
        {
            /// <summary>
            /// Manual
            /// </summary>
            Manual,
            /// <summary>
            /// Synchronized always
            /// </summary>
            Always,
            /// <summary>
            /// Synchronized daily
            /// </summary>
            Daily,
            /// <summary>
            /// Synchronized weekly
            /// </summary>
            Weekly,
            /// <summary>
            /// Synchronized monthly
            /// </summary>
            Monthly,
            
        }
        /// <summary>
        /// XML attribute names read and written by Serialize and Deserialize; renaming any of them
        /// stops previously stored settings from loading.
        /// </summary>
        internal const string _SyncModeAtt = "SynchMode";
        internal const string _SyncOptionAtt = "SynchOption";
        internal const string _AutoSynchAtt = "AutoSynch";
        internal const string _LastSynchronizedAtt = "LastSync";
        internal const string _LastSynchronizedTryAtt = "LastSyncTry";
        /// <summary>
        /// Timestamps are kept as DateTime ticks, which is also how they are stored in XML.
        /// </summary>
        private long _lastSynchronized;
        /// <summary>
        /// Time of the last synchronization attempt, in ticks; ShouldSynchronize compares the
        /// database file's UTC write time against it.
        /// </summary>
        private long _lastSynchronizedTry;
        private SyncScope _scope;
        private SynchronizationMode _syncMode;
        private SynchronizationOption _syncOption;
        /// <summary>
        /// The document id is kept separately so an instance rebuilt from XML can find its document
        /// later through the Datasource getter.
        /// </summary>
        private string _dsdid;
        private DataSourceDocument _dsdoc;
        /// <summary>
        /// Creates new instance of the <see cref="SyncInfo"/> class
        /// </summary>
        /// <param name="dsdoc">Datasource document to hold synchronization settings</param>
        internal SyncInfo(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            _dsdoc = dsdoc;
            // Caching the id as well as the document lets Clone and the Datasource getter work the
            // same way for instances from either constructor.
            _dsdid = dsdoc.DID;

            _syncMode = SynchronizationMode.Manual;
            // Starts in Manual mode with an option that depends on the provider (Append for Amazon
            // S3, Replace otherwise); the last-try timestamp stays 0 ticks.
            _syncOption = GetDefaultSynchronizationOption(dsdoc);
            // set sync datetime to the min value
            _lastSynchronized = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date.Ticks;
        }

        /// <summary>
        /// Creates new instance of the <see cref="SyncInfo"/> class
        /// </summary>
        /// <param name="dsdid">Datasource document to hold synchronization settings</param>
        /// <param name="reader"><see cref="XmlTextReader"/> with serilalized synchronization settings</param>
        internal SyncInfo(string dsdid, XmlTextReader reader)
        {
            // Only the id is known here; the document is resolved on demand, so an empty id would
            // make that lookup impossible.
            PrismNullArgumentException.VerifyNotNullOrEmpty(dsdid, "dsdid");
            _dsdid = dsdid;
            // With a null reader nothing is read: the mode stays Manual (the enum's zero value)
            // and both timestamps stay at 0 ticks.
            if (reader != null)
            {
                Deserialize(reader);
            }
        }

        /// <summary>
        /// Gets datasource the synchronization information belongs to 
        /// </summary>
        public DataSourceDocument Datasource
        {
            get
            {
                // Lazy lookup through the manager, needed when the instance came from the XML
                // constructor; after the first call the cached document is reused.
                if (_dsdoc == null)
                {
                    _dsdoc = InformationSourceManagerDocument.GetManager().GetDataSource(_dsdid);
                }

                return _dsdoc;
            }
        }
        /// <summary>
        /// Gets datasource scope for synchronization purpouses
        /// </summary>
        public SyncScope Scope
        {
            get
            {
                // The scope is created on first access and bound to this instance, so its time
                // range reads this host's SyncOption and last-sync time.
                if (_scope == null)
                {
                    _scope = new SyncScope(this);
                }

                return _scope;
            }
        }
        /// <summary>
        /// Gets or sets synchronization option
        /// </summary>
        public SynchronizationOption SyncOption
        {
            get { return _syncOption; }
            set { _syncOption = value; }
        }
        public SynchronizationMode SyncMode
        {
            get { return _syncMode; }
            set { _syncMode = value; }
        }
        /// <summary>
        /// Converts the stored ticks back to a DateTime; the ticks are used as stored, with no
        /// conversion between local and UTC time.
        /// </summary>
        public DateTime LastSyncedDateTime
        {
            get { return new DateTime(_lastSynchronized); }
        }
        public long LastSynced
        {
            get { return _lastSynchronized; }
            internal set { _lastSynchronized = value; }
        }

        /// <summary>
        /// Same conversion for the last attempt's ticks.
        /// </summary>
        public DateTime LastSyncedTryDateTime
        {
            get { return new DateTime(_lastSynchronizedTry); }
        }
        public long LastSyncedTry
        {
            get { return _lastSynchronizedTry; }
            internal set { _lastSynchronizedTry = value; }
        }
        /// <summary>
        /// Serializes the synchronization settings to the given <see cref="XmlTextWriter"/>
        /// </summary>
        /// <param name="writer">Serializer of the synchronization settings</param>
        public void Serialize(XmlTextWriter writer)
        {
            // verify parameters
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            // serialize
            writer.WriteAttributeString(_SyncModeAtt, ((int)_syncMode).ToString());
            // Enums are written as their integer values and timestamps as raw tick counts; only
            // attributes are written, so the caller must already have the owning element open.
            writer.WriteAttributeString(_SyncOptionAtt, ((int)_syncOption).ToString());
            writer.WriteAttributeString(_LastSynchronizedAtt, _lastSynchronized.ToString());
            writer.WriteAttributeString(_LastSynchronizedTryAtt, _lastSynchronizedTry.ToString());
        }
        /// <summary>
        /// De-Serializes the synchronization settings from the given <see cref="XmlTextReader"/>
        /// </summary>
        /// <param name="reader">De-Serializer of the synchronization settings</param>
        public void Deserialize(XmlTextReader reader)
        {
            // verify parameters
            PrismNullArgumentException.VerifyNotNull(reader, "reader");

            // The current attribute takes priority; the older AutoSynch attribute is read only
            // when SynchMode is absent. If both are missing, the mode keeps its current value.
            if (reader.MoveToAttribute(_SyncModeAtt))
            {
                _syncMode = (SynchronizationMode)Int32.Parse(reader.Value);
            }
            else if (reader.MoveToAttribute(_AutoSynchAtt))// for backwards compatibility
            {
                // A legacy value of "1" maps to Always and any other value maps to Manual.
                _syncMode = (reader.Value == "1") ? SynchronizationMode.Always : SynchronizationMode.Manual;
            }

            // A missing option attribute leaves the current option unchanged.
            if (reader.MoveToAttribute(_SyncOptionAtt))
            {
                _syncOption = (SynchronizationOption)Int32.Parse(reader.Value);
            }
            // Int64.Parse throws on a malformed value, so a corrupt timestamp stops the whole
            // deserialization.
            if (reader.MoveToAttribute(_LastSynchronizedAtt))
            {
                _lastSynchronized = Int64.Parse(reader.Value);
            }
            else
            {
                // if nothing specified for the LastSynchronized, set the minimum possible date
                _lastSynchronized = CultureInfo.CurrentCulture.Calendar.MinSupportedDateTime.Date.Ticks;
            }
            // When no last-try value is stored, the last-sync time is used instead. For that
            // reason this block must run after the LastSync block.
            if (reader.MoveToAttribute(_LastSynchronizedTryAtt))
            {
                _lastSynchronizedTry = Int64.Parse(reader.Value);
            }
            else
            {
                _lastSynchronizedTry = _lastSynchronized;
            }
        }
        /// <summary>
        /// Checks automatic synchronization settings to determine whether synchronization should be performed
        /// </summary>
        public bool ShouldSynchronize()
        {
            // The Datasource getter is called first because it fills _dsdoc; the lines below then
            // read _dsdoc directly.
            if (ProvidersService.IsFileProvider(Datasource))
            {
                if (File.Exists(_dsdoc.Database))
                {
                    FileInfo databaseFile = new FileInfo(_dsdoc.Database);
                    // A file-based source whose database file was written after the last attempt
                    // triggers synchronization regardless of the mode. For example, Manual mode
                    // still returns true if the file changed after LastSyncTry.
                    if (databaseFile.LastWriteTime.ToUniversalTime().Ticks > _lastSynchronizedTry)
                    {
                        return true;
                    }
                }
            }
            
            // The mode checks run only when the file check did not already return true.
            if (_syncMode == SynchronizationMode.Manual)
            {
                return false;
            }

            if (_syncMode == SynchronizationMode.Always)
            {
                return true;
            }
            if (_syncMode == SynchronizationMode.Daily)
            {
                // Daily: true once the current UTC calendar day is later than the day of the last
                // sync, regardless of the hour.
                return DateTime.Now.ToUniversalTime().Date > LastSyncedDateTime.Date;
            }
            if (_syncMode == SynchronizationMode.Weekly)
            {
                DateTime nd = DateTime.Now.ToUniversalTime().Date;
                DateTime lsd = LastSyncedDateTime.Date;
                // Weekly: true when the last sync day is more than six days before today. A sync
                // made 7 days ago qualifies; one made 6 days ago does not.
                return (nd.Subtract(TimeSpan.FromDays(6)) > lsd);
            }
            if (_syncMode == SynchronizationMode.Monthly)
            {
                var synchSeconds = (DateTime.Now.ToUniversalTime().Subtract(LastSyncedDateTime));
                // Monthly: true once more than 2678400 seconds (31 × 86400) have passed since the
                // last sync.
                return (synchSeconds.TotalSeconds > 2678400);
            }
            // Reached only for values outside the declared modes, such as a number parsed from XML
            // that no member matches.
            return false;
        }
        public SynchronizationOption GetDefaultSynchronizationOption(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            // Amazon S3 sources default to appending new data; every other provider defaults to
            // replacing it.
            if (ProvidersService.IsAmazonS3Provider(dsdoc))
            {
                return SynchronizationOption.Append;
            }

            return SynchronizationOption.Replace;
        }
        public void LoadFrom(SyncInfo syncInfo)
        {
            PrismNullArgumentException.VerifyNotNull(syncInfo, "syncInfo");
            // Copies the values rather than the object, so this instance keeps its own document
            // and id.
            _lastSynchronized = syncInfo.LastSynced;
            _lastSynchronizedTry = syncInfo._lastSynchronizedTry;
            _syncMode = syncInfo.SyncMode;
            _syncOption = syncInfo.SyncOption;
            // Reading syncInfo.Scope creates the source's scope if it had none. The copy is
            // rehosted on this instance so its time range uses this instance's settings.
            _scope = syncInfo.Scope.Clone(this);
        }
        public SyncInfo Clone()
        {
            // The constructor first assigns a provider-based default option, which the initializer
            // then overwrites with this instance's values.
            SyncInfo clone = new SyncInfo(Datasource) {
            _lastSynchronized = this._lastSynchronized,
                _lastSynchronizedTry = this._lastSynchronizedTry,
                _syncMode = this._syncMode,
                _syncOption = this._syncOption
            };
            // The scope is cloned with the clone as host, so a FromLastSynchronized range reads
            // the clone's timestamp rather than the original's.
            clone._scope = this.Scope.Clone(clone);
            return clone;
        }

        /// <summary>
        /// Represents datasource scope of information source synchronization settings
        /// </summary>
        public class SyncScope
        {
            /// <summary>
            /// Element name that the scope's Serialize writes and its Deserialize verifies.
            /// </summary>
            internal static readonly string _Root = "SyncScope";
            private SyncInfo _host;
            /// <summary>
            /// Filter sets, looked up by their dimensionality; the Add methods replace a set that
            /// has the same group-by dimensions.
            /// </summary>
            private SetCollection _sets;
            /// <summary>
            /// The time scope is always present, but it takes effect only when ShouldApply is true.
            /// </summary>
            private TimeScope _timeScope;
            /// <summary>
            /// Creates new instance of the <see cref="SyncScope"/> class
            /// </summary>
            /// <param name="syncInfo">Host to the synchronization scope</param>
            internal SyncScope(SyncInfo syncInfo)
            {
                _host = syncInfo;
                _sets = new SetCollection();
                // The time scope receives this scope so it can reach the host's SyncOption and
                // last-sync time.
                _timeScope = new TimeScope(this);
            }

            #region Properties
            public TimeScope TimeDimensionScope
            {
                get { return _timeScope; }
            }
            public SyncInfo Host
            {
                get { return _host; }
            }
            public AssignableCollection AsAssignableCollection
            {
                // Builds a new collection on each access.
                get { return _sets.ToAssignableCollection(); }
            }
            public bool IsEmpty
            {
                // True only when there are no sets and no time dimension is assigned.
                get { return _sets.IsEmpty && (_timeScope.Dimension == null); }
            }
            /// <summary>
            /// Unlike IsEmpty, this ignores whether a time dimension is assigned.
            /// </summary>
            public bool IsFiltersEmpty
            {
                get { return _sets.IsEmpty; }
            }
            #endregion
            #region Methods
            /// <summary>
            /// Checks whether a set for the given dimensionality already exist in the scope
            /// </summary>
            /// <param name="dim">Dimension to look for</param>
            /// <returns>true if a set already exist, false otherwise</returns>
            public bool IsDefinedWith(IDimension dim)
            {
                // Delegates to the set collection's dimensionality match.
                return _sets.ContainsDimensionality(dim);
            }
            public Set SetFromDimensionality(IDimension dim)
            {
                return _sets.FindSetByDimensionality(dim);
            }
            /// <summary>
            /// Converts the synchronization scope to <see cref="SlicerCollection"/>
            /// </summary>
            /// <returns><see cref="SlicerCollection"/></returns>
            public SlicerCollection ToSlicerCollection()
            {
                // Produces a set slicer for each set, except that when the time scope applies, any
                // set on the time dimension is replaced by the time range.
                SlicerCollection slicers = new SlicerCollection(_sets.Count);


                // Read once before the loop so the filtering and the final add agree.
                bool shouldApplyTimeScopeSlicer = _timeScope.ShouldApply;
                for (int i = 0; i < _sets.Count; i++)
                {
                    // For example, with sets on Product and Date and a time scope on Date that
                    // applies, the Date set is dropped here and the Date range is added after the
                    // loop, giving two slicers.
                    if (!shouldApplyTimeScopeSlicer || (_timeScope.Dimension != _sets[i].Dimensionality))
                    {
                        slicers.Add(_sets[i].Slicer);
                    }
                }
                // Adds the computed range slicer last; its Slicer getter requires a time
                // dimension, which ShouldApply has already confirmed.
                if (shouldApplyTimeScopeSlicer)
                {
                    slicers.Add(_timeScope.Slicer);
                }

                return slicers;
            }
            /// <summary>
            /// Re-Loads the synchronization scope from the given collection
            /// </summary>
            /// <param name="assignables">Collection of sets, slicers or members</param>
            public void Reload(AssignableCollection assignables)
            {
                PrismNullArgumentException.VerifyNotNull(assignables, "assignables");

                // The old sets are cleared first. If an unsupported item throws later, the scope
                // keeps only the items added before it.
                _sets.Clear();
                for (int i = 0; i < assignables.Count; i++)
                {
                    if (assignables[i] is Set)
                    {
                        _sets.Add(assignables[i] as Set);
                    }
                    else if (assignables[i] is ISlicer)
                    {
                        // A bare slicer is wrapped in its own Set.
                        _sets.Add(new Set(assignables[i] as ISlicer));
                    }
                    else if (assignables[i] is IMember)
                    {
                        // A member is converted to a member slicer and then wrapped in a Set, so
                        // every stored item is a Set.
                        ISlicer slicer = MemberSlicer.CreateFromMember(assignables[i] as IMember);
                        Set set = new Set(slicer);
                        _sets.Add(set);
                    }
                    else
                    {
                        // Any other assignable type aborts the reload.
                        throw new NotImplementedException(assignables[i].GetType().Name + " is unsupported type in Datasource Scope");
                    }
                }
            }
            /// <summary>
            /// Re-Loads the synchronization scope from the given collection of sets
            /// </summary>
            /// <param name="sets">Sets to load</param>
            public void Reload(SetCollection sets)
            {
                _sets.Clear();
                // The cast selects the enumerable overload of Add, which adds the given sets.
                _sets.Add((IEnumerable<Set>)sets);
            }
            public void Add(SetCollection sets)
            {
                // Unlike Reload, this keeps existing sets and replaces only those that match
                // incoming ones.
                _sets.AddAndReplace(sets);
            }
            /// <summary>
            /// Adds new set to the list of sets.
            /// </summary>
            /// <param name="set">New <see cref="Set"/> to be added</param>
            /// <remarks>If another set with the same group by dimensionalities is already
            /// present in the collection then it will be replaced with the new one</remarks>
            public void Add(Set set)
            {
                _sets.AddAndReplace(set);
            }
            /// <summary>
            /// Removes a set with the specified group by dimension
            /// from the collection of sets.
            /// </summary>
            /// <param name="d">Group by <see cref="IDimension"/> 
            /// for the set to be removed</param>
            public void Remove(IDimension d)
            {
                PrismNullArgumentException.VerifyNotNull(d, "d");
                // Removes every set whose dimensionality matches the given dimension.
                _sets.RemoveSetsByDimensionality(d);
            }
            /// <summary>
            /// Removes the given set from the collection of sets.
            /// </summary>
            /// <param name="set">New <see cref="Set"/> to be removed</param>
            public void Remove(Set set)
            {
                PrismNullArgumentException.VerifyNotNull(set, "set");
                // Removal is by the set's unique id, not by reference.
                Remove(set.UniqueID);
            }
            /// <summary>
            /// Removes a set with the specified id
            /// from the collection of sets.
            /// </summary>
            /// <param name="id"><see langword="String"/> with the unique identifier for the set to be removed</param>
            public void Remove(String id)
            {
                PrismNullArgumentException.VerifyNotNullOrEmpty(id, "id");
                _sets.Remove(id);
            }

            internal void Deserialize(XmlTextReader reader, UalSession session, DataSourceDocument dsdoc)
            {
                // Throws unless the reader is positioned on the SyncScope element.
                DeserializationException.VerifyNode(reader, _Root);

                // Moves into the element's children, where the serialized assignable collection
                // begins.
                reader.Read();

                // The reader is bound to the session and the data source name so that stored
                // references can be resolved.
                AssignableCollectionReader acr = new AssignableCollectionReader(session, dsdoc.DataSource.Name);

                IAssignableCollection sets = acr.Read(reader,
                                                                  InformationSourceManagerDocument.GetManager().SCMAP.
                                                                      GenerateSC()) as IAssignableCollection;
                // Only Set items are kept; other item types in the stored collection are
                // discarded, and the previous sets are replaced.
                _sets = new SetCollection(sets.OfType<Set>());

                // TimeScope is optional when reading; if it is absent, the existing time scope
                // keeps its values.
                if (reader.Name.Equals(TimeScope._Root))
                {
                    _timeScope.Deserialize(reader, dsdoc);
                }

                // Moves past the current node, following the element order that Serialize writes.
                reader.Read();
            }
            internal void Serialize(XmlTextWriter writer)
            {
                // Writes the sets before the TimeScope element because Deserialize reads them in
                // that order.
                writer.WriteStartElement(_Root);

                AssignableCollectionWriter acw = new AssignableCollectionWriter();

                // Serialized with the manager's generated context in Datasource mode, matching the
                // collection reader used when loading.
                acw.Write(new AssignableCollection(_sets),
                          writer,
                          InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(),
                          SerializationType.Datasource);

                // The time scope is always written, even when it has no dimension.
                _timeScope.Serialize(writer);

                writer.WriteEndElement();
            }
            public SyncScope Clone(SyncInfo host)
            {
                // Builds a fresh scope on the given host; it shares no set objects with this one.
                SyncScope scope = new SyncScope(host);
                for (int i = 0; i < _sets.Count; i++)
                {
                    // Each set is deep-cloned so that editing the copy does not change this scope.
                    scope._sets.Add(_sets[i].DeepClone(true) as Set);
                }
                // The time dimension itself is shared by reference; only the settings around it
                // are copied.
                scope._timeScope.Dimension = _timeScope.Dimension;
                scope._timeScope.Type = _timeScope.Type;
                scope._timeScope.ExplicitRangeStart = _timeScope.ExplicitRangeStart;
                scope._timeScope.ExplicitRangeEnd = _timeScope.ExplicitRangeEnd;
                scope._timeScope.ApplyWhenAppendingOnly = _timeScope.ApplyWhenAppendingOnly;

                return scope;
            }
            /// <summary>
            /// Optional date-range filter for synchronization. It holds a time dimension, a period
            /// type and explicit tick bounds, and builds a RangeSlicer of day members from them.
            /// Whether it applies depends on the host's SyncOption and the ApplyWhenAppendingOnly
            /// flag, which is true by default.
            /// </summary>
            public class TimeScope
            {
                public enum SyncPeriod : int
                {
                    ExplicitRange,
                    Today,
                    Yesterday,
                    LastWeek,
                    LastMonth,
                    FromLastSynchronized
                }

                /// <summary>
                /// The element name comes from the class name, so renaming the class changes the
                /// XML element it reads and writes.
                /// </summary>
                internal static readonly string _Root = typeof(TimeScope).Name;
                private const string _DimAtt = "D";
                private const string _ApplyWhenAppendingOnlyAtt = "ApplyWhenAppending";
                private const string _SyncPeriodAtt = "SyncPeriod";
                private const string _ExplicitRangeStartAtt = "ERS";
                private const string _ExplicitRangeEndAtt = "ERE";
                private SyncPeriod _syncType;
                private long _explicitRangeStart;
                private long _explicitRangeEnd;
                private SyncScope _scope;
                /// <summary>
                /// Null means no time filtering; ShouldApply then returns false.
                /// </summary>
                private ITimeDimension _timeDemension;
                private bool _applyWhenAppendingOnly = true;
                internal TimeScope(SyncScope scope)
                {
                    _scope = scope;
                }
                public long ExplicitRangeStart
                {
                    get { return _explicitRangeStart; }
                    set { _explicitRangeStart = value; }
                }
                public long ExplicitRangeEnd
                {
                    get { return _explicitRangeEnd; }
                    set { _explicitRangeEnd = value; }
                }
                public bool ShouldApply
                {
                    get
                    {
                        if (_timeDemension == null)
                        {
                            return false;
                        }
                        // In Replace mode the range is skipped while ApplyWhenAppendingOnly is
                        // set. Clearing the flag makes it apply in every mode.
                        if (_scope.Host.SyncOption == SynchronizationOption.Replace && _applyWhenAppendingOnly)
                        {
                            return false;
                        }

                        // For example, an Append source with a time dimension gives true, while a
                        // Replace source gives true only if the flag is false.
                        return true;
                    }
                }
                public SyncPeriod Type
                {
                    get { return _syncType; }
                    set { _syncType = value; }
                }
                public bool ApplyWhenAppendingOnly
                {
                    get { return _applyWhenAppendingOnly; }
                    set { _applyWhenAppendingOnly = value; }
                }
                public ITimeDimension Dimension
                {
                    get { return _timeDemension; }
                    set { _timeDemension = value; }
                }
                public ISlicer Slicer
                {
                    get
                    {
                        long start = 0, end = 0;
                        // Each period produces start and end ticks from the local clock; an
                        // explicit range uses the stored bounds.
                        switch (_syncType)
                        {
                            case SyncPeriod.ExplicitRange:
                                start = _explicitRangeStart;
                                end = _explicitRangeEnd;
                                break;
                            case SyncPeriod.FromLastSynchronized:
                                // Starts at the host's last-sync time, so a clone reads its own
                                // host's value.
                                start = _scope.Host._lastSynchronized;
                                end = DateTime.Now.Ticks;
                                break;
                            case SyncPeriod.LastMonth:
                                // LastMonth is a fixed 30-day window ending now, not a calendar
                                // month.
                                start = DateTime.Now.AddDays(-30).Ticks;
                                end = DateTime.Now.Ticks;
                                break;
                            case SyncPeriod.LastWeek:
                                start = DateTime.Now.AddDays(-7).Ticks;
                                end = DateTime.Now.Ticks;
                                break;
                            case SyncPeriod.Today:
                                // Today gives a single-day range, because both ends become the
                                // same day member.
                                start = DateTime.Now.Ticks;
                                end = DateTime.Now.Ticks;
                                break;
                            case SyncPeriod.Yesterday:
                                start = DateTime.Now.AddDays(-1).Ticks;
                                end = DateTime.Now.Ticks;
                                break;
                        }

                        // Only the year, month and day are used below, so the time of day is
                        // dropped. If now is day 10 of a month, LastWeek spans days 3 to 10.
                        DateTime startDate = new DateTime(start);
                        DateTime endDate = new DateTime(end);

                        // Reads _timeDemension without a null check; callers go through
                        // ShouldApply, which returns false when it is null.
                        IMember startMember = Member.CreateDayMember(_timeDemension.ParentDataSource,
                                                                _timeDemension,
                                                                startDate.Year,
                                                                startDate.Month,
                                                                startDate.Day);
                        IMember endMember = Member.CreateDayMember(_timeDemension.ParentDataSource,
                                                                _timeDemension,
                                                                endDate.Year,
                                                                endDate.Month,
                                                                endDate.Day);

                        // The caption uses the current culture's short date format.
                        RangeSlicer rs = new RangeSlicer();
                        rs.Caption = startDate.ToShortDateString() + " - " + endDate.ToShortDateString();
                        // The parameter names must match those defined by RangeSlicer.
                        rs.Parameters["Start Member"].Assign(startMember);
                        rs.Parameters["End Member"].Assign(endMember);

                        return rs;
                    }
                }
                internal void Deserialize(XmlTextReader reader, DataSourceDocument dsdoc)
                {
                    DeserializationException.VerifyNode(reader, _Root);

                    // Each attribute is optional; an absent one leaves the field unchanged.
                    if (reader.MoveToAttribute(_DimAtt))
                    {
                        // The dimension is looked up by the unique id that Serialize writes. The
                        // as cast yields null when the match is not a time dimension.
                        _timeDemension = dsdoc.DataSource.Dimensions[reader.Value] as ITimeDimension;
                    }

                    // Parsed as an integer to match Serialize, which writes the enum's numeric
                    // value.
                    if (reader.MoveToAttribute(_SyncPeriodAtt))
                    {
                        _syncType = (SyncPeriod)Int32.Parse(reader.Value);
                    }

                    // The range bounds are stored as raw tick counts.
                    if (reader.MoveToAttribute(_ExplicitRangeStartAtt))
                    {
                        _explicitRangeStart = Int64.Parse(reader.Value);
                    }
                    if (reader.MoveToAttribute(_ExplicitRangeEndAtt))
                    {
                        _explicitRangeEnd = Int64.Parse(reader.Value);
                    }

                    // Moves past the element, which carries only attributes.
                    reader.Read();
                }
                internal void Serialize(XmlTextWriter writer)
                {
                    writer.WriteStartElement(_Root);

                    // The dimension attribute is written only when a dimension is assigned; on
                    // reading, its absence keeps the current dimension.
                    if (_timeDemension != null)
                    {
                        writer.WriteAttributeString(_DimAtt, _timeDemension.UniqueID);
                    }

                    // The period and both range bounds are always written, even for periods that
                    // do not use the explicit range.
                    writer.WriteAttributeString(_SyncPeriodAtt, ((int)_syncType).ToString());
                    writer.WriteAttributeString(_ExplicitRangeStartAtt, _explicitRangeStart.ToString());
                    writer.WriteAttributeString(_ExplicitRangeEndAtt, _explicitRangeEnd.ToString());

                    writer.WriteEndElement();
                }
            }
            #endregion
        }
    }
}
