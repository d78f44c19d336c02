using System;
using System.IO;
using System.Xml;
using System.Web.UI;
using System.Text;
using System.Data.SqlClient;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Resources;

namespace Prism.Libraries.QuestionComposition.Tools
{
    /// <summary>
    /// Simple drill mechanism that allows a function to be executed on all IAssignables that satifsy the 
    /// IAssignable_Type and are found within a given Query. The ability to drill the datasource from
    /// each dimension is an optional feature, as IAssignableSeeker is primarily meant for use via the Query class
    /// and as such doesn't need to drill throuh the datasource ( I.E. the Dimensionality or CalculationsWithin Query.Scope
    /// are already specified via an RenneTia instance, thus drilling through the datasource is unnecessary). <BR />
    /// 
    /// _Note: string comparisons are used for all identification_ <BR />
    /// 
    /// -ALGORITHM:<BR />
    /// -Start on Query.Rows, go left to right, popping any slicers<BR />
    /// -Then, do Query.Cols, left to right, popping any slicers<BR />
    /// -Finally, do Query.Scope, left to right poping any slicers <BR />
    /// -If the ids to find are not null or empty, supplied handle is only called on the elements with a matching UniqueID
    /// </summary>
    public class IAssignableSeeker<T>
    {
        #region members

        /// <summary>
        /// The name of the PRM node
        /// </summary>
        public const string _XmlPrmNode               = "PRM";

        /// <summary>
        /// The parent node for PRM
        /// </summary>
        public const string _XmlPrmsNode              = "Prms";

        /// <summary>
        /// The query root node name
        /// </summary>
        public const string _XmlQueryNode             = "Query";

        /// <summary>
        /// the name in xml of the root node for  query.rows element
        /// </summary>
        public const string _XmlQueryRowsNode         = "Rows";

        /// <summary>
        /// the name in xml of the root node for  query.cols element
        /// </summary>
        public const string _XmlQueryColsNode         = "Cols";

        /// <summary>
        /// the name in xml of the root node for  query.scope element
        /// </summary>
        public const string _XmlQueryScopeNode        = "Scope";

        /// <summary>
        /// the name of the root node used when describing a set of assignables
        /// </summary>
        public const string _XmlAssignablesNode       = "Assignables";

        /// <summary>
        /// the Xml Writer
        /// </summary>
        private XmlWriter _writer;

        /// <summary>
        /// an optional list of UIDs that are used to conditionally determine whether TNotification is called
        /// </summary>
        private Dictionary<string, bool>         _idsToFind;

        /// <summary>
        /// dimensions that have been drilled. used if 'drill through dimension default-member slicers is true
        /// </summary>
        private Dictionary<string, IDimension>       _drilledDimensions;

        /// <summary>
        /// assignables that are currently being drilled, used to guard against cyclical dependencies
        /// </summary>
        private Dictionary<string, IAssignable> _drilledthroughAssignables;

        /// <summary>
        /// drill datasource flag
        /// </summary>
        private bool _drillthroughDatasource;

        //ability to stop at first match
        private bool       _haltOnFirstMatch;
        /// <summary>
        /// Set only when HaltOnFirstMatch is true and the callback has fired; InitDrill clears it
        /// at the start of every Drill call on this instance.
        /// </summary>
        private bool       _firstMatchFound;

        // the args that are passed to the notification callback
        private object[] _notificationArgs;

        /// <summary>
        /// Null is allowed: ShouldNotify then returns false for every element, which is how the
        /// XML-only seekers run without any notifications.
        /// </summary>
        private GenericHandler<T> _notificationCallback;

        /// <summary>
        /// Gets the first visited dimension
        /// </summary>
        public IDimension FirstValidDimension
        {
            get { return _firstValidDimension; }
            private set { _firstValidDimension = value; }
        }

        /// <summary>
        /// When true, the first dimension that is neither dead nor a measure dimension is recorded
        /// in FirstValidDimension, and once it is set every later HandleIAssignable call returns
        /// without doing anything. It is never reset between drills.
        /// </summary>
        public bool HaltOnFirstValidDimension
        {
            get { return _isStoppingOnFirstValidDimension; }
            set { _isStoppingOnFirstValidDimension = value; }
        }

        /// <summary>
        /// Gets or sets a flag indicating whether or not the seeker should stop at first match
        /// </summary>
        public bool HaltOnFirstMatch { get { return _haltOnFirstMatch; } set { _haltOnFirstMatch = value; } }

        /// <summary>
        /// indicates that a an assignable has passed. but only if halt on first match was true
        /// </summary>
        public bool FirstMatchFound { get { return _firstMatchFound; } }

        // should the drill stop at the first valid dimension
        private bool _isStoppingOnFirstValidDimension = false;

        // the first dimension that is neither dead nor a measure dimension
        private IDimension _firstValidDimension = null;
        #endregion

        #region operations (constructors,accessors,inits)
        /// <summary>
        /// basic drill constructor. the supplied callback is notified of matching assignables;
        /// if it is null, no notifications will be handled
        /// </summary>
        public IAssignableSeeker(GenericHandler<T> notificationCallback, bool drillthroughDatasource)
        {
            _notificationCallback      = notificationCallback;
            _drillthroughDatasource    = drillthroughDatasource;
        }

        /// <summary>
        /// Defaults to drilling through the datasource, so dimensions, levels and members also
        /// visit their parent or default-member links.
        /// </summary>
        public IAssignableSeeker(GenericHandler<T> notificationCallback)
            : this(notificationCallback, true)
        { }

        /// <summary>
        /// adapter method
        /// </summary>
        private void InitDrillForXml(XmlWriter writer)
        {
            // Only the visited-element maps are reset here; _idsToFind and _notificationArgs keep
            // their defaults because these seekers have no callback.
            _writer                 = writer;
            _drilledDimensions      = new Dictionary<string, IDimension>();
            _drilledthroughAssignables = new Dictionary<string, IAssignable>();
        }

        /// <summary>
        /// prepares the drill instance to traverse the designated object collection
        /// </summary>
        private void InitDrill(string[] idsToFind, object[] args)
        {
            // Both visited maps are recreated for every drill, so an element seen in one drill is
            // visited again in the next.
            _notificationArgs      = args;
            _firstMatchFound       = false;
            _drilledDimensions     = new Dictionary<string, IDimension>();
            _drilledthroughAssignables = new Dictionary<string, IAssignable>();
            // A null map means "match any id". A null or empty idsToFind array therefore leaves
            // every element of type T eligible for notification.
            _idsToFind             = null;

            if (idsToFind != null && idsToFind.Length > 0)
            {
                _idsToFind = new Dictionary<string, bool>(idsToFind.Length);

                for (int i=0; i<idsToFind.Length; ++i)
                {
                    // Add throws ArgumentException if the array repeats an id, so callers must
                    // pass distinct ids.
                    _idsToFind.Add(idsToFind[i], true);
                }
            }
        }

        #endregion

        #region helpers

        /// <summary>
        /// determines whether or not it is time to notify the supplied Assignable
        /// </summary>
        private bool ShouldNotify(IAssignable assignable)
        {
            // The type check comes before the id lookup, so an element whose id is listed still
            // gets no notification unless it is a T.
            return  (_notificationCallback != null) && 
                    (assignable is T) &&
                    (_idsToFind == null || _idsToFind.ContainsKey(assignable.UniqueID));
        }
        #endregion

        #region basic formulas
        /// <summary>
        /// Handles EnumerableAssignables
        /// </summary>
        private void HandleAssignableEnumerator(IAssignableEnumerator inputAssignables)
        {
            for (int i = 0; i < inputAssignables.Count; ++i)
            {
                HandleIAssignable(inputAssignables[i]);
            }
        }

        /// <summary>
        /// handles an IParameterized
        /// </summary>
        private void HandleIParameterized(IParameterized p)
        {
            if (_writer != null)
            {
                _writer.WriteStartElement(_XmlPrmsNode);
            }

            for (int i = 0; i < p.Parameters.Count; ++i)
            {
                if (_writer != null)
                {
                    _writer.WriteStartElement(_XmlPrmNode);
                    _writer.WriteAttributeString("name", p.Parameters[i].Name);
                    _writer.WriteAttributeString("valuetype", p.Parameters[i].ValueType.ToString());
                }

                // The parameter's values are walked inside its PRM element, so any nested output
                // lands under that parameter in the XML.
                HandleAssignableEnumerator(p.Parameters[i].Value.GetValuesWithWrappers);

                if (_writer != null)
                {
                    _writer.WriteEndElement();
                }
            }

            if (_writer != null)
            {
                _writer.WriteEndElement();
            }
        }

        /// <summary>
        /// handles CalculatedMember
        /// </summary>
        private void HandleCalculatedMember(CalculatedMember member)
        {
            if (_writer != null)
            {
                _writer.WriteStartElement("CalculatedMember");
                
                if (member.Formula != null)
                {
                    _writer.WriteAttributeString("Formula", member.Formula.FormulaString);
                }
            }

            // The parent level is walked before the formula, which keeps this order in the XML and
            // in the notifications.
            if (member.ParentLevel != null)
            {
                HandleIAssignable(member.ParentLevel);
            }

            // A formula root that is both an IAssignable and an IParameterized takes only the
            // IAssignable branch. HandleIAssignable may still reach HandleIParameterized through
            // its own dispatch.
            if (member.Formula != null && member.Formula.NumericExpressionRootObject is IAssignable)
            {
                HandleIAssignable(member.Formula.NumericExpressionRootObject as IAssignable);
            }
            else if (member.Formula != null && member.Formula.NumericExpressionRootObject is IParameterized)
            {
                HandleIParameterized(member.Formula.NumericExpressionRootObject as IParameterized);
            }

            if (_writer != null)
            {
                _writer.WriteEndElement();
            }
        }

        /// <summary>
        /// handles a set
        /// </summary>
        private void HandleSet(ISet set)
        {
            if (_writer != null)
            {
                _writer.WriteStartElement("Set");
            }

            // dimensionality
            if (!set.IsGroup)
            {
                // Group sets skip their slicer and contribute only their members and parameters.
                HandleIAssignable(set.Slicer );
            }

            // members
            if (set.Members != null)
            {
                HandleIAssignable(set.Members);
            }

            // paramterizable slicer
            HandleIParameterized(set);

            if (_writer != null)
            {
                _writer.WriteEndElement();
            }
        }

        /// <summary>
        /// handles a dimension
        /// </summary>
        private void HandleDimension(IDimension dim)
        {
            // This check runs before anything is written or drilled: a qualifying dimension is
            // recorded and returns without XML output and without visiting its default member.
            // HandleIAssignable still notifies the callback for it afterwards.
            if (_isStoppingOnFirstValidDimension && 
                       (dim.IsDeadDimension == false) && 
                       (dim.DimensionType != DimensionTypes.Measure))
            {
                FirstValidDimension = dim;
                return;
            }

            // write start
            if (_writer != null)
            {
                _writer.WriteStartElement("Dimension");
                _writer.WriteAttributeString("type", dim.DimensionType.ToString());
                if (!string.IsNullOrEmpty(dim.LookupTable))
                {
                    _writer.WriteAttributeString("Lookup",       dim.LookupTable);
                    _writer.WriteAttributeString("LookupJoin",   dim.LookupJoinColumn);
                    _writer.WriteAttributeString("LookupResult", dim.LookupResultColumn);
                }
            }

            // drill datasource
            if (_drillthroughDatasource == true)
            {
                // The default member links back to this dimension through ParentDimension. The
                // visiting-now map stops that loop; _drilledDimensions then keeps the dimension
                // from being visited again for the rest of the drill.
                HandleIAssignable(dim.DefaultMember);

                // Only dimensions are remembered for the whole drill. Other element kinds can be
                // visited again once their branch has finished.
                _drilledDimensions[dim.UniqueID] = dim;
            }

            // write end
            if (_writer != null)
            {
                _writer.WriteEndElement();
            }
        }

        /// <summary>
        /// handles a level
        /// </summary>
        private void HandleLevel(ILevel level)
        {
            if (_writer != null)
            {
                _writer.WriteStartElement("Level");
                _writer.WriteAttributeString("type", level.LevelType.ToString());
            }

            // drill datasource
            if (_drillthroughDatasource == true)
            {
                // A level is written before its parent dimension is walked, so the Dimension
                // element nests inside the Level element.
                HandleIAssignable(level.ParentDimension);
            }

            if (_writer != null)
            {
                _writer.WriteEndElement();
            }
        }

        /// <summary>
        /// handles a member
        /// </summary>
        private void HandleMember(IMember member)
        {
            // Explicit null guard, because HandleMember can be reached with a value that the
            // dispatch has not yet null-checked.
            if (member == null)
            {
                return;
            }

            if (_writer != null)
            {
                _writer.WriteStartElement("Member");
            }

            // drill datasource
            if (_drillthroughDatasource == true)
            {
                HandleIAssignable(member.ParentDimension);
            }

            if (_writer != null)
            {
                _writer.WriteEndElement();
            }
        }

        /// <summary>
        /// handles a measure
        /// </summary>
        private void HandleMeasure(IMeasure measure)
        {
            if (_writer != null)
            {
                _writer.WriteStartElement("Measure");
                _writer.WriteAttributeString("type", measure.AggregationType.ToString());
                _writer.WriteEndElement();
            }
        }

        /// <summary>
        /// handles a slicer
        /// </summary>
        private void HandleSlicer(ISlicer slicer)
        {
            if (_writer != null)
            {
                _writer.WriteStartElement("Slicer");
                _writer.WriteAttributeString("type", slicer.GetType().Name);
            }

            // dimensionality
            HandleIAssignable(slicer.Dimensionality);

            // Calculations above are walked before calculations below, and both come after the
            // dimensionality.
            for (int j = 0; j < slicer.CalculationsAbove.Count; ++j)
            {
                HandleIAssignable(slicer.CalculationsAbove[j]);
            }

            for (int j = 0; j < slicer.CalculationsBelow.Count; ++j)
            {
                HandleIAssignable(slicer.CalculationsBelow[j]);
            }

            // paramterizable slicer
            HandleIParameterized(slicer);

            if (_writer != null)
            {
                _writer.WriteEndElement();
            }
        }
        #endregion

        #region drill logic
        
        /// <summary>
        /// Handles the drill's logic in a cyclical-dependancy/recursive-safe manner
        /// </summary>
        private void HandleIAssignable(IAssignable assignable)
        {
            // if halt is true, and the match has already been  found
            if (_haltOnFirstMatch == true && _firstMatchFound == true)
            {
                return;
            }

            // quick return checks, return if null, or if this assignable has already been drilled
            if (assignable == null)
            {
                return;
            }

            // This map holds only the elements on the current recursion path, since the finally
            // block removes each one. It stops cycles but still lets shared elements be visited
            // again along separate paths.
            if (_drilledthroughAssignables.ContainsKey(assignable.UniqueID) == true)
            {
                return;
            }

            if (assignable is IDimension && _drilledDimensions.ContainsKey(assignable.UniqueID))
            {
                return;
            }

            // This check also ends the drill right after the dimension that set
            // FirstValidDimension, so nothing else is visited or notified.
            if (this.HaltOnFirstValidDimension && this.FirstValidDimension != null)
            {
                return;
            }

            // registers the Assignable in the memory that it is being drilled
            _drilledthroughAssignables.Add(assignable.UniqueID, assignable);

            // handle based on the dynamic type of the visited Assignable...
            try
            {
                // The order of these checks decides the handler for types that implement several
                // interfaces. For example, an IDimension is never treated as IParameterized.
                if (assignable is IDimension)
                {
                    HandleDimension(assignable as IDimension);
                }
                else if (assignable is IMeasure)
                {
                    HandleMeasure(assignable as IMeasure);
                }
                else if (assignable is ILevel)
                {
                    HandleLevel(assignable as ILevel);
                }
                else if (assignable is ISlicer)
                {
                    HandleSlicer(assignable as ISlicer);
                }
                else if (assignable is ISet)
                {
                    // The cast goes to the ISet interface, so any ISet implementation reaches
                    // HandleSet.
                    HandleSet(assignable as ISet);
                }
                else if (assignable is CalculatedMember)
                {
                    HandleCalculatedMember(assignable as CalculatedMember);
                }
                else if (assignable is IAssignableWrapper)
                {
                    // The wrapper's own id is on the path map, so the wrapped element is visited
                    // with the wrapper still counted as in progress.
                    HandleIAssignable((assignable as IAssignableWrapper).Assignable);
                }
                else if (assignable is IParameterized)
                {
                    HandleIParameterized(assignable as IParameterized);
                }
                else if (assignable is IMember)
                {
                    HandleMember(assignable as IMember);
                }                        
 
                // notify the assignable
                if (ShouldNotify(assignable))
                {
                    // Notification is post-order: children are handled and notified before their
                    // parent.
                    _notificationCallback((T)(object)assignable, _notificationArgs);
                    if (_haltOnFirstMatch == true)
                    {
                        _firstMatchFound = true;
                        // The finally block still runs on this return, so the path map stays
                        // consistent.
                        return;
                    }
                }
            }
            finally
            {
                // Removing in finally keeps the path map correct even when a handler or the
                // callback throws.
                _drilledthroughAssignables.Remove(assignable.UniqueID);
            }
        }
        #endregion

        #region XML Serialization
        /// <summary>
        /// creates an XML representation suitable for debugging and diffing
        /// </summary>
        public static string CreateDescriptiveXml(Query query)
        {
            PrismNullArgumentException.VerifyNotNull(query, "query");
            string retVal = null;

            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, SerializationXMLConstants.DefaultXmlWriterSettings))
            {
                AppendDescriptiveXml(writer, query);

                // need flush, since it is desired to read the string before disposal
                writer.Flush();
                retVal = sb.ToString();
            }
            return retVal;
        }
        /// <summary>
        /// creates an XML representation suitable for debugging and diffing
        /// </summary>
        public static string CreateDescriptiveXml(IAssignableEnumerator assignables)
        {
            PrismNullArgumentException.VerifyNotNull(assignables, "assignables");
            string retVal = null;

            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, SerializationXMLConstants.DefaultXmlWriterSettings))
            {
                AppendDescriptiveXml(writer, assignables);

                // need flush, since it is desired to read the string before disposal
                writer.Flush();
                retVal = sb.ToString();
            }
            return retVal;
        }
        /// <summary>
        /// creates an XML representation suitable for debugging and diffing
        /// </summary>
        public static string CreateDescriptiveXml(IAssignable assignable)
        {
            PrismNullArgumentException.VerifyNotNull(assignable, "assignable");
            string retVal = null;

            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, SerializationXMLConstants.DefaultXmlWriterSettings))
            {
                //append, flush, return.
                AppendDescriptiveXml(writer, assignable);
                writer.Flush();
                retVal = sb.ToString();
            }
            return retVal;
        }


        /// <summary>
        /// writes a descriptive XML document to a given XmlWriter of a specified Query
        /// </summary>
        public static void AppendDescriptiveXml(XmlWriter writer, Query query)
        {
            PrismNullArgumentException.VerifyNotNull(query,  "query");
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            // prepare the drill instance
            IAssignableSeeker<IAssignable> xmlDrill = new IAssignableSeeker<IAssignable>(null, true);
            xmlDrill.InitDrillForXml(writer);

            writer.WriteStartElement(_XmlQueryNode);
            writer.WriteAttributeString("Provider", query.DataSource.ParentConnection.UalProviderName);
            writer.WriteAttributeString("IsLocal",  query.DataSource.Local.ToString());

            // start out with rows
            writer.WriteStartElement(_XmlQueryRowsNode);
            int t;
            int q;
            for (t = 0; t < query.Rows.Count; ++t)
            {
                for (q = 0; q < query.Rows[t].Slicers.Count; ++q)
                {
                    xmlDrill.HandleIAssignable(query.Rows[t].Slicers[q]);
                }
            }
            writer.WriteEndElement();

            // then move on to cols
            writer.WriteStartElement(_XmlQueryColsNode);
            int u;
            int p;
            for (u = 0; u < query.Columns.Count; ++u)
            {
                for (p = 0; p < query.Columns[u].Slicers.Count; ++p)
                {
                    xmlDrill.HandleIAssignable(query.Columns[u].Slicers[p]);
                }
            }
            writer.WriteEndElement();

            // finally, spin up the scope
            writer.WriteStartElement(_XmlQueryScopeNode);
            int i=0;
            for (i = 0; i < query.Scope.Count; ++i)
            {
                xmlDrill.HandleIAssignable(query.Scope[i]);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();

            // cleanup
            // tnull out the writer immediately after drilling is complete
            xmlDrill._writer = null;
        }

        /// <summary>
        /// writes a descriptive XML document to a given XmlWriter of a set of IAssignable entities
        /// </summary>
        public static void AppendDescriptiveXml(XmlWriter writer, IAssignableEnumerator assignables)
        {
            PrismNullArgumentException.VerifyNotNull(writer,      "writer");
            PrismNullArgumentException.VerifyNotNull(assignables, "assignables");

            // prepare the drill instance
            IAssignableSeeker<IAssignable> xmlDrill = new IAssignableSeeker<IAssignable>(null, true);
            xmlDrill.InitDrillForXml(writer);

            // drill.. 
            writer.WriteStartElement(_XmlAssignablesNode);
            xmlDrill.HandleAssignableEnumerator(assignables);
            writer.WriteEndElement();

            // cleanup
            // tnull out the writer immediately after drilling is complete
            xmlDrill._writer = null;
        }

        /// <summary>
        /// writes a descriptive XML document to a given XmlWriter of a specified IAssignable
        /// </summary>
        public static void AppendDescriptiveXml(XmlWriter writer, IAssignable assignable)
        {
            PrismNullArgumentException.VerifyNotNull(writer,      "writer");
            PrismNullArgumentException.VerifyNotNull(assignable,  "assignable");

            // prepare the drill instance
            IAssignableSeeker<IAssignable> xmlDrill = new IAssignableSeeker<IAssignable>(null, true);
            xmlDrill.InitDrillForXml(writer);

            // drill..
            xmlDrill.HandleIAssignable(assignable);

            // cleanup
            // tnull out the writer immediately after drilling is complete
            xmlDrill._writer = null;
        }

        #endregion

        #region public interface
        /// <summary>
        /// Iterate over the Scope and foreground slicers of a given Query with a supplied handler. 
        /// This algorithm is a recursive/cyclical-dependency safe algorithm 
        /// 
        /// ALGORITHM:
        /// -Start on Query.Scope, left to right, collecting distinct slicers
        /// -Then, do the foreground slicers, left to right, collecting distinct slicers
        /// -Finally, drill the collected slicers
        /// </summary>
        public bool Drill(Query query, params object[] args)
        {
            SlicerReadOnlyCollection axisSlicers = new SlicerReadOnlyCollection();
            ISlicerEnumerator foregroundSlicers = query.GetForegroundSlicers();

            // Scope slicers come first, so when the same UniqueID also appears among the
            // foreground slicers, the scope instance is the one kept.
            for (int i=0; i<query.Scope.Count; ++i)
            {
                if (axisSlicers.Contains(query.Scope[i].UniqueID) == false)
                {
                    axisSlicers.Add(query.Scope[i]);
                }
            }
            for (int i=0; i<foregroundSlicers.Count; ++i)
            {
                if (axisSlicers.Contains(foregroundSlicers[i].UniqueID) == false)
                {
                    axisSlicers.Add(foregroundSlicers[i]);
                }
            }

            AssignableCollection assignables = new AssignableCollection(axisSlicers.Count);
            for (int i=0; i<axisSlicers.Count; ++i)
            {
                assignables.Add(axisSlicers[i]);
            }

            return Drill(assignables, args);
        }

        /// <summary>
        /// Same rules as IAssignableSeeker.Drill(Query)
        /// </summary>
        public bool Drill(IAssignableEnumerator assignables, params object[] args)
        {
            return Drill(assignables, null, args); 
        }

        /// <summary>
        /// Same rules as IAssignableSeeker.Drill(Query)
        /// </summary>
        public bool Drill(IAssignableEnumerator assignables, string[] idsToFind,  params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(assignables, "assignables");

            // init returnval for in-method access of the notification flag
            bool retVal = false;
            // Locking keeps concurrent Drill calls on one instance from sharing the per-drill maps
            // and args. The lock is on the instance itself, so outside code that locks the seeker
            // will also block these calls.
            lock(this)
            {
                InitDrill(idsToFind, args);

                //handle
                HandleAssignableEnumerator(assignables);
                
                retVal = _firstMatchFound;
            }

            return retVal;
        }

        /// <summary>
        /// Same rules as IAssignableSeeker.Drill(Query)
        /// </summary>
        public bool Drill(IAssignable assignable, params object[] args)
        {
            return Drill(assignable, null, args);
        }

        /// <summary>
        /// Same rules as IAssignableSeeker.Drill(Query)
        /// </summary>
        public bool Drill(IAssignable assignable, string[] idsToFind, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(assignable, "assignable");

            // init returnval for in-method access of the notification flag
            bool retVal;
            lock(this)
            {
                InitDrill(idsToFind, args);

                // handle
                HandleIAssignable(assignable);                

                retVal = _firstMatchFound;
            }

            return retVal;
        }
        #endregion
    }
}
