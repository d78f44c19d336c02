/*
 * Stands for a result without data: each membership or intersection test answers false, data
 * queries return empty sequences, copying assignables adds nothing, and IsEmpty is always true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Tools;

#pragma warning disable 0169

namespace LanveRel.IntelliAppServices.Data.Results
{
	[Serializable]
	public class EmptyResult : Result
	{
		public EmptyResult()
		{
		}

		public EmptyResult(WidgetData host) : base(host)
		{
		}

		/// <summary>
		/// Both out sequences are empty and the return is false, whatever dataItem or data hold.
		/// </summary>
		public override bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection, out IEnumerable<object> missing)
		{
			missing = Enumerable.Empty<object>();
			intersection = Enumerable.Empty<object>();
			return false;
		}

		public override bool Contains(SetItem dataItem, IEnumerable<object> data)
		{
			return false;
		}

		public override bool Contains(SetItem dataItem, object data)
		{
			return false;
		}

		public override IEnumerable<object> GetData(SetItem dataItem)
		{
			return Enumerable.Empty<object>();
		}

		public override void CopyAssignables(IAssignableCollection assignables)
		{
		}

		public override bool IsEmpty
		{
			get { return true; }
		}
		/// <summary>
		/// Yields one placeholder string, so enumerating gives one element even though IsEmpty is
		/// true.
		/// </summary>
		public override IEnumerator GetEnumerator()
		{
			return new ArrayList { "No Results" }.GetEnumerator();
		}
	}
}
#pragma warning restore 0169
