using System;
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;
using System.Xml;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using LanveRel.InformationSourceManager.Abacus.Model.Relations;
using NQuery;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
	/// <summary>
    /// Represent a edge in the cloud, built from a two columns.
	/// </summary>
	public class Edge: XmlAble, IMetadata, IHoldAttachment
	{
		#region members
		/// <summary>
		/// Backs the cloud.
		/// </summary>
		private Cloud _cloud;
		/// <summary>
		/// Backs the start.
		/// </summary>
		private Column _start;
		/// <summary>
		/// Backs the end.
		/// </summary>
		private Column _end;
		#endregion

		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="Edge"/> class.
		/// </summary>
		/// <param name="cloud">The cloud.</param>
		public Edge(Cloud cloud)
		{
			// The cloud is fixed at construction; LoadXml depends on it to resolve columns.
			PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
			_cloud = cloud;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="Edge"/> class.
		/// </summary>
		/// <param name="cloud">The cloud.</param>
		/// <param name="start">The start Column.</param>
		/// <param name="end">The end Column.</param>
		public Edge(Cloud cloud, Column start, Column end) :
			this(cloud)
		{
            PrismNullArgumentException.VerifyNotNull(start, "start");
            PrismNullArgumentException.VerifyNotNull(end, "end");
			// End is set before Start, so listeners get the End change first.
			End = end;
			Start = start;
		}
		#endregion

		#region Public 
		/// <summary>
		/// Gets the formatted edge string.
		/// </summary>
		/// <value>The formatted edge string.</value>
		public string Name
		{
			get
			{
				return GetName(Start, End);
			}
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets the cloud.
		/// </summary>
		/// <value>The cloud.</value>
		public Cloud Cloud
		{
			get
			{
				return _cloud;
			}
		}
		/// <summary>
		/// Gets or sets the start.
		/// </summary>
		/// <value>The start.</value>
		public Column Start
		{
			get
			{
				return _start;
			}
			internal set
			{
				// Reference comparison, so a different Column instance for the same column still
				// counts as a change.
				if (_start == value)
				{
					return;
				}
				_start = value;
                RaisePropertyChanged("Start");
			}
		}
		/// <summary>
		/// Gets or sets the end.
		/// </summary>
		/// <value>The end.</value>
		public Column End
		{
			get
			{
				return _end;
			}
			internal set
			{
				if (_end == value)
				{
					return;
				}
				_end = value;
                RaisePropertyChanged("End");
			}
		}
		#endregion

		#region static Methods
		/// <summary>
		/// Gets the name from start and end Columns.
		/// </summary>
		/// <param name="start">The start Column.</param>
		/// <param name="end">The end Column.</param>
		/// <returns></returns>
		public static string GetName(Column start, Column end)
		{
			// A missing column shows as N/A, so a half-loaded edge still has a name, e.g. "N/A ->
			// T.C".
			string s = "N/A";
			if (start != null)
			{
				s = start.FullName;
			}

			string e = "N/A";
			if (end != null)
			{
				e = end.FullName;
			}
			return s + " -> " + e;
		}
		#endregion

		#region Xml Serialization
		/// <summary>
		/// Converts to xml element.
		/// </summary>
		/// <returns>
		/// Xml element.
		/// </returns>
		public override XElement GetXml()
		{
			XElement root = base.GetXml();
			if (Start != null)
			{
				// Written as a link, not the full column, so loading has to find the column in the
				// cloud's tables again.
				root.Add(new XElement("Edge.Start", Start.GetLinkedXml(false, false)));
			}
			if (End != null)
			{
				root.Add(new XElement("Edge.End", End.GetLinkedXml(false, false)));
			}
			return root;
		}
		/// <summary>
		/// Loads xml element a to Edge.
		/// </summary>
		/// <param name="root">The xml element.</param>
		/// <exception cref="System.ArgumentNullException">xml element is null.</exception>
		/// <exception cref="DeserializationException">xml element is not of Edge.</exception>
		public override void LoadXml(XElement root)
		{
			base.LoadXml(root);
			var edgeStart = root.Element("Edge.Start");
			// An empty or missing element leaves the current Start as it is instead of clearing
			// it.
			if (edgeStart != null && !edgeStart.IsEmpty)
			{
				// Only the first child is read; the cast fails if Cloud.Tables is not a Tables
				// instance.
				Start = Column.FromLinkedXml(Cloud, edgeStart.Elements().First(), (Tables)Cloud.Tables);
			}
			var edgeEnd = root.Element("Edge.End");
			if (edgeEnd != null && !edgeEnd.IsEmpty)
			{
				End = Column.FromLinkedXml(Cloud, edgeEnd.Elements().First(), (Tables)Cloud.Tables);
			}
		}
		#endregion

		#region Overrides of ToString
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return Name;
		}
		#endregion
	}
}
