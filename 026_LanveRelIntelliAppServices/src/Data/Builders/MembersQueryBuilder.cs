using System;
using System.Linq;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.UalClient;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.IntelliAppServices.Data.Builders
{
    /// <summary>
    /// Build a widget data result containing a list of IMember (retreived by executing a query against the backend server).
    /// </summary>
    /// <remarks>
    /// The members are the value of one of the widget data's panels. The result object is meant to be consume by the
    /// a widget data item thanks to the IntersectWith() method.
    /// The members collection is composed by if the object is build by executing the query, or loaded back if the widget data is loaded
    ///   from an XML block. See the Result class below.
    /// </remarks>
    [QueryOperation(typeof(ResolveDataMarksOp), OperationType.QueryElementPreProcess, 0)]
    public class MembersQueryBuilder : QueryBuilder
    {
        #region ctor
        
        public MembersQueryBuilder(WidgetData host) : base(host) { }
        
        #endregion

        protected override bool IsValidResult(QueryResult result)
        {
            return result != null && result.ResultObj is UalDataReader;
        }

        protected internal override bool IsResultFullyBuilt( IIntelliQuery q )
        {
            if (this.IsError)
                return true;

            // The result counts as built only after SetResultCore has run for this query process,
            // or straight away on error.
            return _queryResultHandled;
        }

        #region State checking

        protected override bool IsValidPanelsConfig
        {
            get
            {
                // We need a "ROWS" panel where the members in it are the set of all members for a given hierarchy    
                return Host.Panels.ContainsKey("ROWS");
            }
        }

        protected override bool IsValidPanelsState
        {
            get
            {
                // We need a "ROWS" panel where there is only 1 SetItem in it
                return Host.Panels.Get<RowsPanel>("ROWS").Count == 1; 
            }
        }

        #endregion

        #region create the member result

        /// <summary>
        /// Create a result object that includes the members we got while executing the query.
        /// </summary>
        /// <param name="q">
        /// Unused parameter from the IIntelliQuery type.
        /// </param>
        protected override IResult BuildResultCore(IIntelliQuery q)
        {
            return new Result(Host, _resultMembers);
        }

        // the collection of the members that is managed by the result object being built
        AssignableDictionary _resultMembers;

        protected internal override IQuery BeginQueryProcess( IIntelliQuery q )
        {
            // A fresh collection for every query run, so members from an earlier run are never
            // mixed in; _queryResultHandled is reset so the result is not seen as built before the
            // server answers.
            _resultMembers = new AssignableDictionary();
            _queryResultHandled = false;
            return base.BeginQueryProcess( q );
        }

        protected internal override void EndQueryProcess( IIntelliQuery q )
        {
            // The result object built from it keeps its own reference, so dropping the builder's
            // field here does not empty that result.
            _resultMembers = null;
            base.EndQueryProcess( q );
        }

        #endregion

        #region set the query result

        /// <summary>
        /// The method that is called when the query is executed and we get the result of the server back.
        /// </summary>
        /// <remarks>
        /// It allows to retrieve the members from the result, and build the result object eventually.
        /// </remarks>
        /// <param name="iquery">Unused.</param>
        /// <param name="currentResult">The result of the server query execution.</param>
        /// <returns>True if the query was handled correctly.</returns>
        protected override bool SetResultCore( IIntelliQuery iquery, QueryResult currentResult )
        {
            // This is set before reading, so the result counts as handled even if no rows come
            // back.
            _queryResultHandled = true;

            UalDataReader dataReader = currentResult.ResultObj as UalDataReader;

            // read all the results
            while( dataReader.Read() )
            {
                // Only the first foreground member of each row is kept; rows without any are
                // skipped.
                if (dataReader.ForegroundMembers != null && dataReader.ForegroundMembers.Length > 0)
                {
                    // Adding relies on the dictionary's own handling of a unique id that has
                    // already been seen.
                    _resultMembers.Add( (IAssignable)dataReader.ForegroundMembers[0] );
                }
            }

            return true;
        }

        #endregion

        #region Build the query

        /// <summary>
        /// build the server query object that is going to be executed by this element, the pre processing loaders.
        /// </summary>
        /// <remarks>
        /// The query is build of 1 element: the set of all the members for a given hierarchy
        /// </remarks>
        /// <param name="q">Unused.</param>
        /// <returns>The Query object to execute on the server.</returns>
        protected override IQuery BuildNextQueryCore(IIntelliQuery q)
        {
            Prism.Libraries.QuestionComposition.Data.Query query = new Prism.Libraries.QuestionComposition.Data.Query( Host.Datasource.DataSource );
            // The single item in ROWS (see IsValidPanelsState) is taken as the set whose slicer
            // defines the hierarchy to list.
            Set setMembers = Host.Panels.Get<RowsPanel>("ROWS")[0].Assignable as Set;
            QuerySection query_section = new QuerySection();
            query_section.Slicers.Add(setMembers.Slicer);
            query.AddQuerySection(Axis.Rows, query_section);

            // The background panel is optional; when present, its slicers narrow the query scope.
            if (Host.Panels.ContainsKey("BG"))
            {
                (Host.Panels["BG"] as BgPanel).AppendSlicers(query.Scope);
            }

            return query;
        }

        #endregion

        /// <summary>
        /// Result object, the object to be used by the intelligence application to know all about the members.
        /// </summary>
        public class Result : Results.Result, IEnumerable<IMember>
        {

            #region A list of IMember

            private AssignableDictionary _members;

            #endregion

            #region Propertiers

            public int Count
            {
                get { return _members != null ? _members.Count : 0; }
            }

            public IMember this[int index]
            {
                get
                {
                    if (_members == null)
                        throw new InvalidOperationException("Cannot request a member when members result isn't loaded");
                    return _members[index] as IMember;
                }
            }

            public IMember this[string uniqueid]
            {
                get
                {
                    if (_members == null)
                        throw new InvalidOperationException("Cannot request a member when members result isn't loaded");
                    return _members[uniqueid] as IMember;
                }
            }

            public bool Contains(string uniqueid)
            {
                return _members != null && _members.Contains(uniqueid);
            }

            #endregion

            #region Implement the IEnumerable<IMember> interface

            IEnumerator<IMember> IEnumerable<IMember>.GetEnumerator()
            {
                if (_members == null)
                    return (new List<IMember>(0)).GetEnumerator();
                // Takes a snapshot with ToArray, so changing the dictionary while enumerating does
                // not affect the running enumeration; entries that are not IMember are dropped.
                return _members.ToArray().OfType<IMember>().GetEnumerator();
            }
            #endregion

            #region Other Public Methods

            /// <summary>
            ///   Can return null
            /// </summary>
            public MemberSlicer GetMemberSlicer()
            {
                // we use the rows panel dimensionality as the dimensionality of the slicer, the members
                //  of the result should have the same dimensionality as the members described in the panel.
                RowsPanel installedMems = Host.Panels.Get<RowsPanel>("ROWS");
                if (installedMems == null)
                {
                    throw new InvalidOperationException("expecting rows panel when uing MembersBuilder.Result");
                }

                // An empty rows panel yields no slicer, so callers must handle null.
                if (installedMems.IsEmpty)
                    return null;

                var dim = installedMems[0].Dimensionality;
                // The slicer covers only the last level of the panel's dimensionality.
                MemberSlicer memberSlicer = new MemberSlicer(dim, new ILevel[]{dim.LastLevel});
                if (_members != null)
                {
                    // assign the current members to the slicer
                    memberSlicer.Parameters["Members Of The Same Dimension"].Assign((IAssignableEnumerator)_members);
                }
                
                return memberSlicer;
            }

            /// <summary>
            /// Return a list of the members in this result and avmap result that are common.
            /// </summary>
            public IEnumerable<IMember> Intersect(Result membersResult)
            {
                List<IMember> intersections = new List<IMember>();
                // The other result is the one enumerated, so the returned members are its
                // instances and follow its order.
                foreach (IMember mem in membersResult)
                {
                    if (Contains(mem.UniqueID))
                    {
                        intersections.Add(mem);
                    }
                }

                return intersections;
            }

            #region IntersectWith   - common stuffs

            /// <param name="dataItem">Unused.</param>
            public override bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection, out IEnumerable<object> missing)
            {
                List<object> missingObj = new List<object>();
                List<object> intersectionObj = new List<object>();
                missing = missingObj;
                intersection = intersectionObj;
                bool ret = true;

                foreach (object o in data)
                {
                    // Each item starts as missing; anything that is not an IMember always goes to
                    // the missing list.
                    ret = false;
                    if (o is IMember)
                        ret = _members != null && _members.Contains(((IMember)o).UniqueID);
                    if (ret)
                        intersectionObj.Add(o);
                    else
                        missingObj.Add(o);
                }
                // With empty data both lists stay empty and this returns true.
                return missingObj.Count == 0;  // true if data array is void
            }



            #endregion



            #region GetData

            /// <param name="dataItem">Unused.</param>
            public override IEnumerable<object> GetData(SetItem dataItem)
            {
                return _members;
            }
            #endregion


            #region Contains

            public override bool Contains(SetItem dataItem, IEnumerable<object> data)
            {
                // Non-IMember items leave ret unchanged, so they neither match nor fail on their
                // own; an empty data sequence yields true.
                bool ret = true;
                foreach (object o in data)
                {
                    // Only members are checked by unique id; the loop stops at the first one not
                    // found.
                    if (o is IMember)
                        ret = _members != null && _members.Contains(((IMember)o).UniqueID);
                    if (!ret)
                        break;

                }
                return ret;
            }

            /// <param name="dataItem">Unused.</param>
            public override bool Contains(SetItem dataItem, object data)
            {
                return data is IMember && _members != null && _members.Contains(((IMember)data).UniqueID);
            }
            #endregion

            #endregion

            #region equals

            public override bool Equals(IResult result)
            {
                // Past the base comparison, two member results are equal when they have the same
                // count and every unique id of the other is found here; order is ignored.
                if (base.Equals(result))
                    return true;
                Result resultMembers = result as Result;
                if (resultMembers == null)
                    return false;
                // Comparing counts first, with ids unique per key, makes the one-way containment
                // check enough for set equality.
                if (resultMembers.Count != Count)
                    return false;
                foreach (IMember m in resultMembers)
                {
                    if (!Contains(m.UniqueID))
                        return false;
                }
                return true;
            }

            #endregion

            #region CopyAssignables
            public override void CopyAssignables(IAssignableCollection assignables)
            {
                if (_members == null)
                    return;
                for (int i = 0; i < _members.Count; i++)
                {
                    assignables.Add(_members[i]);
                }
            }
            #endregion

            #region xml serialization

            #region preambule

            // node to write the DataSource in
            private const string XmlMembersNode = "MEMS";

            #endregion

            #region IsEmpty
            public override bool IsEmpty
            {
                // An unloaded result (null members) does not count as empty; only a loaded result
                // with zero members does.
                get { return _members != null && _members.Count == 0; }
            }
            #endregion

            #region Constructors for serialisation
            public Result( WidgetData host )
                : base( host )
            {}

            /// <summary>
            /// Initialize the members result for direct setting.
            /// </summary>
            /// <param name="host">Host of the result</param>
            /// <param name="members">Set of the members to store in the result.</param>
            public Result( WidgetData host, AssignableDictionary members)
                : this(host)
            {
                _members = members;
            }

            #endregion
            
            #region serializer methods
            public override System.Collections.IEnumerator GetEnumerator()
            {
                if (_members == null)
                    return (new System.Collections.ArrayList() { "No Results" }).GetEnumerator();
                    
                return _members.GetEnumerator();
            }

            public override void Deserialize( XmlTextReader reader, Dictionary<string, string> attributes, string ssid )
            {
                // Restoring members is skipped entirely when "loadMembers" was written false,
                // which GetAttributes does for a null or empty member list; Serialize writes no
                // MEMS element in that case, so there is nothing to read past.
                if( !(Prism.Runtime.AES.Tools.IobjectTools.GetBoolValue(attributes["loadMembers"])) )
                {
                    return;
                }

                // Steps the reader off the result's start element onto the MEMS element, so the
                // collection reader begins at the members block.
                reader.Read();
                
                DataSourceDocument ds = Host.Datasource;
                if(null != ds)
                {
                    SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.GetNew(ds.DID, true);
                    context.IsSharingCustomMetadata = false;
                    try
                    {
                        // Only this branch fills _members; if the datasource is missing, the
                        // result stays unloaded, Count is 0 and IsEmpty is false.
                        _members = (AssignableDictionary)(new AssignableCollectionReader(ds.Parent.UalSession, ds.DataSource.Name)).Read(reader, context);   
                    }
                    finally
                    {
                        // The serialization context is cleared even when reading throws, so
                        // slicers and calculated members gathered while reading do not stay in the
                        // context.
                        context.ClearAllSlicers();
                        context.ClearAllCalculatedMembers();
                    }
                }
                else
                {
                    Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "MembersResult", "Deserialize", "Item has Members, but no datasourceid");
                    // Without a datasource the members cannot be resolved, so the reader skips
                    // forward to the MEMS end element to keep the rest of the document readable.
                    Prism.Runtime.Common.Serialization.AbstractReader.ReadToSt(reader, XmlMembersNode, XmlNodeType.EndElement);
                }

				// move the xml reader forward
                reader.Read();
            }

            public override void GetAttributes( Dictionary<string, string> attributes )
            {
                // Written as true only when there is at least one member, which matches the
                // condition under which Serialize emits the MEMS element.
                attributes["loadMembers"] = Prism.Runtime.AES.Tools.IobjectTools.GetStringValue( ( _members != null && _members.Count > 0 ));
            }

            public override void Serialize( XmlTextWriter writer, string ssid)
            {
                // if there are no members, nothing to write
                if( _members == null || _members.Count == 0 )
                    return;

                writer.WriteStartElement( XmlMembersNode );
                SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.GetNew(Host.DatasourceId, true);
                // Slicers and calculated members are not handled on write, so only the members
                // themselves go into the MEMS block.
                context.HandleSlicers = false;
                context.HandleCalculatedMembers = false;
                try
                {
                    (new AssignableCollectionWriter()).Write( _members, writer, context, SerializationType.ForSerializeSaveSerialization );
                }
                finally
                {
                    context.ClearAllSlicers();
                    context.ClearAllCalculatedMembers();
                }
                writer.WriteEndElement();
            }
            #endregion

            #endregion
        }
        
        #region Private attributes
        private bool _queryResultHandled;
        #endregion
        
    }
}
