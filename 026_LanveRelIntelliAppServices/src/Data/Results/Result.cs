/*
 * Base for the results of a widget's query, each tied to the WidgetData that hosts it. Subclasses
 * supply the set queries and emptiness. Serialization, the iteration hooks and assignable copying
 * default to doing nothing, and enumeration defaults to an empty sequence. The host is not
 * serialized, so a deserialized instance has no host until Host is set.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Serialization;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Tools;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace LanveRel.IntelliAppServices.Data.Results
{
	[Serializable]
	public abstract class Result : BindableObject, IResult, IEnumerable, Iobject
	{
		[NonSerialized]
		private WidgetData _host;

		public WidgetData Host
		{
			get
			{
				return this._host;
			}
			set
			{
				this._host=(value);
			}
		}

		public Result() : base(default(ThreadContextType))
		{
		}

		public Result(WidgetData host) : base((BindableObject)host)
		{
			this._host=(host);
		}

		public abstract bool IntersectWith(SetItem dataItem, IEnumerable<object> data, out IEnumerable<object> intersection, out IEnumerable<object> missing);

		public abstract bool Contains(SetItem dataItem, object data);

		public abstract bool Contains(SetItem dataItem, IEnumerable<object> data);

		public abstract IEnumerable<object> GetData(SetItem dataItem);

		public virtual void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
		{
		}

		public virtual void GetAttributes(Dictionary<string, string> attributes)
		{
		}

		public virtual void Serialize(XmlTextWriter writer, string ssid)
		{
		}

		/// <summary>
		/// A fresh empty array gives an empty enumerator, so callers can iterate without a null
		/// check.
		/// </summary>
		public virtual IEnumerator GetEnumerator()
		{
			return new object[0].GetEnumerator();
		}

		/// <summary>
		/// By default two results are equal only when both are empty, so any non-empty result
		/// compares unequal unless a subclass overrides this.
		/// </summary>
		public virtual bool Equals(IResult result)
		{
			if (result == null)
			{
				return false;
			}
			return this.IsEmpty && result.IsEmpty;
		}

		public virtual void BeginIteration()
		{
		}

		public virtual void EndIteration()
		{
		}

		public virtual void CopyAssignables(IAssignableCollection assignables)
		{
		}

		public abstract bool IsEmpty
		{
			get;
		}
	}
}
