using System;
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base;
namespace LanveRel.InformationSourceManager.Abacus.Model.Data
{
	/// <summary>
	/// A cached member definition.
	/// </summary>
	public class CachedMember: IXmlAble
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CachedMember"/> class.
		/// </summary>
		/// <param name="cloud">The cloud.</param>
		internal CachedMember(Cloud cloud)
		{
			// Both names start empty rather than null, so GetXml always writes string attributes.
			Cloud = cloud;
			TableName = string.Empty;
			ColumnName = string.Empty;
		}
		/// <summary>
		/// Gets the cloud.
		/// </summary>
		/// <value>The cloud.</value>
		public Cloud Cloud
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the name of the table.
		/// </summary>
		/// <value>The name of the table.</value>
		public string TableName
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the name of the column.
		/// </summary>
		/// <value>The name of the column.</value>
		public string ColumnName
		{
			get;
			private set;
		}
		/// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
		public CachedMemeberMetaDataType Type
		{
			get;
			private set;
		}
        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <returns>The column.</returns>
		public Column GetColumn()
		{
			// Resolved by name each call, so a rename of the table or column in the cloud breaks
			// the link.
			return Cloud.GetCloudColumn(TableName, ColumnName);
		}
		/// <summary>
		/// Creates a clone.
		/// </summary>
		/// <param name="cloud">The cloud.</param>
		/// <param name="origin">The origin.</param>
		/// <returns>Returns a clone.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="origin"/> or <paramref name="cloud"/> is null.</exception>
		/// <exception cref="DeserializationException"><paramref name="origin"/>'s xml element cannot be deserialized.</exception>
		public static CachedMember CreateClone(Cloud cloud, CachedMember origin)
		{
			PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
			PrismNullArgumentException.VerifyNotNull(origin, "origin");
			// Clones by XML round trip into the given cloud, so the clone is the same concrete
			// subclass, created through Create.
			return Create(cloud, origin.GetXml());
		}
		/// <summary>
		/// Creates a new instance of <see cref="CachedMember"/> with <paramref name="root"/>'s values.
		/// </summary>
		/// <param name="cloud">The cloud.</param>
		/// <param name="root">The root.</param>
		/// <returns></returns>
		public static CachedMember Create(Cloud cloud, XElement root)
		{
			CachedMember rt = null;
			// The element name is read as a class name in this namespace, e.g. "FirstLastMembers"
			// gives LanveRel.InformationSourceManager.Abacus.Model.Data.FirstLastMembers. An
			// unknown name returns null.
			string typeName = "LanveRel.InformationSourceManager.Abacus.Model.Data." + root.Name;
			Type type = typeof(CachedMember).Assembly.GetType(typeName, false);
			if (type == null)
			{
				return null;
			}
			try
			{
				// The type needs a constructor that takes a Cloud.
				rt = (CachedMember)Activator.CreateInstance(type, cloud);
				rt.LoadXml(root);
			}
			catch (Exception ex)
			{
				// The failure is reported and not thrown; rt stays null if construction failed, or
				// is half loaded if LoadXml failed.
				ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CachedMember.Create"));
			}
			return rt;
		}
		/// <summary>
		/// This function ensures that neccesary Xml elements are built with CachedMember.
		/// Only overriden CachedMember creators have to call this function to ensure correct serialization data.
		/// </summary>
		/// <returns>a unique Xml</returns>
		public virtual XElement GetXml()
		{
			// The root is named after the runtime type, which is the name Create looks up again.
			XElement root = new XElement(GetType().Name);
			//attributes
			root.SetAtt("TableName", TableName);
			root.SetAtt("ColumnName", ColumnName);
			root.SetAtt("CachedMemeberMetaDataType", Type);
			return root;
		}
		/// <summary>
		/// Loads xml element and dserialize object data.
		/// </summary>
		/// <param name="root">The xml element.</param>
		/// <exception cref="System.ArgumentNullException">xml element is null.</exception>
		/// <exception cref="DeserializationException">xml element is not of type CachedMember.</exception>
		public virtual void LoadXml(XElement root)
		{
			PrismNullArgumentException.VerifyNotNull(root, "root");
			// A null result means this element does not belong to this object, and nothing is
			// loaded.
			root = root.Get(this, true);
			if (root == null)
			{
				return;
			}
			TableName = root.GetAttString("TableName");
			ColumnName = root.GetAttString("ColumnName");
			Type = root.GetAttEnum<CachedMemeberMetaDataType>("CachedMemeberMetaDataType");
		}
	}
	/// <summary>
	/// Represents a First and last members for date type members.
	/// </summary>
	public class FirstLastMembers: CachedMember
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FirstLastMembers"/> class.
		/// </summary>
		/// <param name="cloud">The cloud.</param>
		public FirstLastMembers(Cloud cloud):base(cloud)
		{
		}
		/// <summary>
		/// Gets the first member.
		/// </summary>
		/// <value>The first member.</value>
		public string FirstMember
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Gets the last member.
		/// </summary>
		/// <value>The last member.</value>
		public string LastMember
		{
			get;
			private set;
		}
		/// <summary>
		/// Sets this first / last to <paramref name="dim"/>.
		/// </summary>
		/// <param name="dim">The dim to set first and last from this.</param>
		public void SetToDatasource(Prism.Libraries.QuestionComposition.Data.Dimension dim)
		{
			// Non-time dimensions and time dimensions without date values are left unchanged.
			if (!(dim is ITimeDimension))
			{
				//that's not time type
				return;
			}
			var t = dim as ITimeDimension;
			if (!t.HasDateTimeMembers)
			{
				//column type is not time.
				return;
			}
			DateTime parsed;
			// Values are parsed with the serialization culture; an unparsable or missing value
			// leaves that bound of the dimension as it was. The cast to DimensionBase assumes
			// every such dimension derives from it.
			if (DateTime.TryParse(FirstMember, CommonConstants.Serialization_Culture, System.Globalization.DateTimeStyles.None, out parsed))
			{
				((DimensionBase)dim).FirstMember = Member.CreateDateTimeMember(((DimensionBase)dim).ParentDataSource, dim as ITimeDimension, parsed);
			}
			//handle last member.
			if (DateTime.TryParse(LastMember, CommonConstants.Serialization_Culture, System.Globalization.DateTimeStyles.None, out parsed))
			{
				((DimensionBase)dim).LastMember = Member.CreateDateTimeMember(((DimensionBase)dim).ParentDataSource, dim as ITimeDimension, parsed);
			}
		}
		/// <summary>
		/// Converts to xml.
		/// </summary>
		/// <returns>Xml element.</returns>
		public override XElement GetXml()
		{
			XElement root = base.GetXml();
			root.Add(new XElement("FirstMember", FirstMember));
			root.Add(new XElement("LastMember", LastMember));
			return root;
		}
		/// <summary>
		/// Loads the specified element.
		/// </summary>
		/// <param name="root">The element.</param>
		/// <exception cref="System.ArgumentNullException">xml element is null.</exception>
		/// <exception cref="DeserializationException">xml element is not of type FirstLastMembers.</exception>
		public override void LoadXml(XElement root)
		{
			base.LoadXml(root);
			// Runs Get again on the same element after the base, as the base did.
			root = root.Get(this, true);
			if (root == null)
			{
				return;
			}
			var firstElement = root.Element("FirstMember");
			if (firstElement != null)
			{
				FirstMember = firstElement.Value;
			}
			// The variable is reused for LastMember; a missing element leaves the earlier value in
			// place.
			firstElement = root.Element("LastMember");
			if (firstElement != null)
			{
				LastMember = firstElement.Value;
			}
		}
		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format("First: {0}, Last: {1}", FirstMember, LastMember);
		}
	}
}
