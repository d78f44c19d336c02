/*
 * A result made of ListRow entries, each wrapping an assignable (a member or a set) with a value
 * and a contribution. It answers membership and intersection queries by UniqueID and can build a
 * member slicer for the host's ROWS panel. It reads and writes its rows as XML under a Values
 * element, with the row count passed as an attribute.
 */
namespace LanveRel.IntelliAppServices.Data.Results
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.IntelliAppServices.Data.Panels;
    using LanveRel.IntelliAppServices.Data.Panels.Items;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.AES.Tools;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.Online;
    using Prism.Runtime.Common.Serialization;

	public class ListResult : Result, IEnumerable<ListRow>
	{
        private const string XmlValuesNode = "Values";

        /// <summary>
        /// Stays empty rather than null through both constructors and Deserialize. The null checks
        /// elsewhere guard the remaining paths.
        /// </summary>
        private List<ListRow> _rows;

		public ListResult(WidgetData host)
			: base(host)
		{
            _rows = new List<ListRow>(0);
		}

        public ListResult(WidgetData host, List<ListRow> rows)
            : this(host)
        {
            // A null list becomes an empty one. A non-null list is kept by reference, so later
            // changes the caller makes to it show up here.
            if(rows == null)
            {
                rows = new List<ListRow>(0);
            }
            _rows = rows;
        }

        public int Count
        {
            get
            {
                if (_rows == null)
                {
                    return 0;
                }
                return _rows.Count;
            }
        }

        public ListRow this[int index]
        {
            get
            {
                if (_rows == null)
                {
                    throw new InvalidOperationException("Cannot request an Assignable when " + "assignables result isn't loaded");
                }
                return _rows[index];
            }
        }

        /// <summary>
        /// Scans forward and returns the first row whose assignable is an IMember, or null if none
        /// is. For rows [Set, M1, M2] this gives M1.
        /// </summary>
        public IMember FirstMember
        {
            get
            {
                int ii = 0;
                IMember fmember = null;
                for (; ii < Count; ii++)
                {
                    if ((fmember = this[ii].Assignable as IMember) != null)
                    {
                        break;
                    }
                }
                return fmember;
            }
        }

        /// <summary>
        /// Same scan run backward from the last row. For rows [Set, M1, M2] this gives M2, and for
        /// no member rows it gives null.
        /// </summary>
        public IMember LastMember
        {
            get
            {
                int ii = Count - 1;
                IMember fmember = null;
                for (; ii > -1; ii--)
                {
                    if ((fmember = this[ii].Assignable as IMember) != null)
                    {
                        break;
                    }
                }
                return fmember;
            }
        }

        public IEnumerable<IMember> GetAllMembers()
        {
            if (_rows.Count == 0)
            {
                return new List<IMember>(0);
            }
            // Filters rows lazily, so the sequence reflects _rows as it is when enumerated, not
            // when this method was called.
            return  _rows.Where(row => row.Assignable is IMember).Select(row => row.Assignable as IMember);
        }

        /// <summary>
        /// Requires a panel named "ROWS" and returns null when it is empty. The slicer is built on
        /// the first row item's dimensionality and its last level. Every member row of this result
        /// is assigned to the "Members Of The Same Dimension" parameter.
        /// </summary>
        public MemberSlicer GetMemberSlicer()
        {
            RowsPanel rows = Host.Panels.Get<RowsPanel>("ROWS");
            if (rows == null)
            {
                throw new InvalidOperationException("expecting rows panel when uing MembersBuilder.Result");
            }
            if (rows.IsEmpty)
            {
                return null;
            }
            MemberSlicer reValue = new MemberSlicer(rows[0].Dimensionality, new[] { rows[0].Dimensionality.LastLevel });
            if (_rows != null)
            {
                reValue.Parameters["Members Of The Same Dimension"].Assign(_rows.Where(row => row.Assignable is IMember).Select(row => row.Assignable));
            }
            return reValue;
        }
        
        /// <summary>
        /// Returns members of the argument whose UniqueID also appears here, in the argument's
        /// order. Each check is a linear scan of this list, so cost grows with the product of both
        /// sizes.
        /// </summary>
        public IEnumerable<IMember> Intersect(ListResult listResult)
        {
            List<IMember> reValue = new List<IMember>();
            reValue.AddRange(listResult.Where(row => row.Assignable is IMember && Contains(row.Assignable.UniqueID)).Select(row=> row.Assignable as IMember));
            return reValue;
        }

        /// <summary>
        /// Matches on the assignable's UniqueID; a null _rows yields false.
        /// </summary>
        public bool Contains(string uniqueid)
        {
            if (_rows == null)
            {
                return false;
            }
            return (_rows.FirstOrDefault(row => row.Assignable.UniqueID == uniqueid)) != null;
        }

        IEnumerator<ListRow> IEnumerable<ListRow>.GetEnumerator()
        {
            if (_rows == null)
            {
                return new List<ListRow>(0).GetEnumerator();
            }
            return _rows.GetEnumerator();
        }

        /// <summary>
        /// Puts this result's UniqueIDs in a dictionary, then splits data into matching members and
        /// everything else. Non-members always count as missing. Rows A and B against data [A, C,
        /// "x"] give intersection [A] and missing [C, "x"], and the method returns false. It
        /// returns true only when nothing is missing, which includes empty data.
        /// </summary>
        public override bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection, out IEnumerable<object> missing)
        {
            List<object> missO = new List<object>();
            List<object> intersecting = new List<object>();
            missing = missO;
            intersection = intersecting;
            Dictionary<string, bool> q = new Dictionary<string, bool>();
            foreach (ListRow row in _rows)
            {
                q[row.Assignable.UniqueID] = true;
            }
            bool isIntersected = true;
            foreach (object o in data)
            {
                isIntersected = false;
                if (o is IMember)
                {
                    isIntersected = q.ContainsKey(((IMember)o).UniqueID);
                }
                if (isIntersected)
                {
                    intersecting.Add(o);
                    continue;
                }
                missO.Add(o);
            }
            return missO.Count == 0;
        }

        /// <summary>
        /// Stops at the first member whose UniqueID is absent. Non-member items leave the running
        /// result unchanged, so empty data or data with no members yields true.
        /// </summary>
        public override bool Contains(SetItem dataItem, IEnumerable<object> data)
        {
            Dictionary<string, bool> q = new Dictionary<string, bool>();
            foreach (ListRow row in _rows)
            {
                q[row.Assignable.UniqueID] = true;
            }
            bool isContained = true;
            foreach (object o in data)
            {
                if (o is IMember)
                {
                    isContained = q.ContainsKey(((IMember)o).UniqueID);
                }
                if (!isContained)
                {
                    break;
                }
            }
            return isContained; 
        }

        /// <summary>
        /// Only IMember values can match; any other object gives false.
        /// </summary>
        public override bool Contains(SetItem dataItem, object data)
        {
            if (data is IMember)
            {
                string uid = ((IMember)data).UniqueID;
                return !(_rows.FirstOrDefault(r => r.Assignable.UniqueID.Equals(uid)) == null);
            }
            return false;
        }

        public override IEnumerable<object> GetData(SetItem dataItem)
        {
            return _rows.Select(r => r.Assignable);
        }

        public override void CopyAssignables(IAssignableCollection assignables)
        {
            if (_rows == null)
            {
                return;
            }
            for (var ii = 0; ii < _rows.Count; ii++)
            {
                assignables.Add(_rows[ii].Assignable);
            }
        }

        public override IEnumerator GetEnumerator()
        {
            if (_rows == null)
            {
                return null;
            }
            return ((IEnumerable)_rows).GetEnumerator();
        }

        /// <summary>
        /// True only for a loaded list with zero rows.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                return (_rows != null && _rows.Count == 0);
            }
        }

        /// <summary>
        /// Rows are rebuilt from scratch. With a count of zero it returns before touching the
        /// reader.
        /// </summary>
        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
            _rows = new List<ListRow>();

            
            int count = IobjectTools.GetIntValue(attributes["count"]);
            if (count == 0)
            {
                return;
            }
            
            // Without a data source the rows cannot be resolved. The reader is moved past the
            // closing Values tag so the caller keeps parsing from the next node.
            DataSourceDocument dsdoc = Host.Datasource;
            if (dsdoc == null)
            {
                ErrorReporting.Assert(false, "ListResult", "Deserialize", "Item has Values, but no datasourceid");
                AbstractReader.ReadToSt(reader, XmlValuesNode, XmlNodeType.EndElement);
                reader.Read();
                return;
            }
            
            SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.Get(ssid, dsdoc.DID, false, false);
            // Steps off the current node before the rows are read one after another.
            reader.Read();
            try
            {
                ListRow alv;
                for (int ii = 0; ii < count; ii++)
                {
                    // A row that fails to parse is reported and skipped up to the end of its "AV"
                    // element, so one bad row doesn't stop the rest from loading.
                    try
                    {
                        alv = new ListRow();
                        alv.Deserialize(reader, dsdoc, context);
                        _rows.Add(alv);
                    }
                    catch (Exception e)
                    {
                        ErrorReporting.Assert(false, new PrismExceptionWrap(e, true, "ListResult.Deserialize"));
                        AbstractReader.ReadToSt(reader, "AV", XmlNodeType.EndElement);
                    }
                }
            }
            finally
            {
                context.ClearAllSlicers();
                context.ClearAllCalculatedMembers();
            }
            // Moves past the closing Values tag.
            reader.Read();
        }

        public override void GetAttributes(Dictionary<string, string> attributes)
        {
            // Deserialize reads this count back to know how many rows to parse.
            attributes["count"] = IobjectTools.GetStringValue(_rows.Count);
        }

        /// <summary>
        /// Writes one child per row inside a Values element. The shared context is cleared
        /// afterward, as in Deserialize.
        /// </summary>
        public override void Serialize(XmlTextWriter writer, string ssid)
        {
            writer.WriteStartElement(XmlValuesNode);
            SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.Get(ssid, Host.DatasourceId, false, false);
            try
            {
                for (int ii = 0; ii < _rows.Count; ii++)
                {
                    _rows[ii].Serialize(writer, context);
                }
            }
            finally
            {
                context.ClearAllSlicers();
                context.ClearAllCalculatedMembers();
            }
            writer.WriteEndElement(); 
        }
	}
}
