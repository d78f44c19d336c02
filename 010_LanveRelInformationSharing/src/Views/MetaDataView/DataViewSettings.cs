/*
 * Keeps per-environment data view settings: whether a DLE panel is expanded, its height, and a
 * most-recent-first list of data source DIDs capped at ten. The host, environment type and key go
 * to the settings base class, and the attributes on each property give its defaults. The recently
 * used list is written and read by the custom XML methods here, and both its setter and the add
 * method raise the change event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml;
using Prism.Runtime.AES.Managers.EnvSettings;
using Prism.Runtime.AES;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.Exceptions;
namespace LanveRel.InformationSharing.Views.MetaDataView
{
	public class DataViewSettings : EnvSettingsBase
	{
		private const string _RecentlyUsedNode = "RecentlyUsed";
		public const int _RecentlyUsedCount = 10;
		public const string _Key = "DataViewSettings";
		private int _dlePanelHeight;
		private bool _dlePanelExpanded;
		private List<string> _recentlyUsed;

		public DataViewSettings(EnvSettingsManager host, PrismEnvironmentType envType) 
			: base(host, envType, _Key)
		{
				   
        }

		#region DLE properties

		[DefaultValue(true, PrismEnvironmentType.All)]
		[EnvSettingsProperty]
		public bool DLEPanelExpanded
		{
			get
			{
				return _dlePanelExpanded;
			}
			set
			{
				_dlePanelExpanded = value;
			}
		}

		[DefaultValue(362, PrismEnvironmentType.All)]
		[EnvSettingsProperty]
		public int DLEPanelHeight
		{
			get
			{
				return _dlePanelHeight;
			}
			set
			{
				_dlePanelHeight = value;
			}
		}

		[UseCustomSerialization]
		[EnvSettingsProperty]
		[DefaultValue(null, PrismEnvironmentType.All)]
		public List<string> RecentlyUsedDatasources
		{
			get
			{
				return _recentlyUsed;
			}
			set
			{
				if (value == null)
				{
					// A null value becomes an empty list sized to the cap, so the add and XML
					// methods can use the field without null checks.
					value = new List<string>(_RecentlyUsedCount);
				}
				_recentlyUsed = value;

				if (RecentlyUsedDatasourcesChanged != null)
				{
					RecentlyUsedDatasourcesChanged(this, EventArgs.Empty);
				}
			}
		}

		internal void AddRecentlyUsedDatasource(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

			// A DID already present moves to the front and is not duplicated. Otherwise, when the
			// list is full, the last and oldest entry is dropped. For example, with ten DIDs,
			// adding a new one removes index 9 and inserts at 0, so the count stays ten.
			if (_recentlyUsed.Contains(dsdoc.DID))
			{
				_recentlyUsed.Remove(dsdoc.DID);
			}
			else if (_recentlyUsed.Count == _RecentlyUsedCount)
			{
				_recentlyUsed.RemoveAt(_recentlyUsed.Count - 1);
			}
			_recentlyUsed.Insert(0, dsdoc.DID);

			if (RecentlyUsedDatasourcesChanged != null)
			{
				RecentlyUsedDatasourcesChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler RecentlyUsedDatasourcesChanged;

		#endregion
		#region Serializer methods

		/*
		 * Serialization mod for RecentlyUsedDatasources
		 * 
		 * DataViewSettings Node
		 *     * Start Element "RecentlyUsed"
		 *         * Each RU datasource DID will be added as an attribute
		 *     * End Element "RecentlyUsed"
		 * DataViewSettings end element
		*/
		public void SerializeRecentlyUsedDatasources(XmlWriter writer)
		{
			// This limits output to ten even if the setter was given a longer list.
			int N = Math.Min(_recentlyUsed.Count, _RecentlyUsedCount);

			writer.WriteStartElement(_RecentlyUsedNode);

			for (int i = 0; i < N; i++)
			{
				// Attributes are named D0, D1 and so on in list order, so the most recent DID is
				// written first.
				writer.WriteAttributeString("D" + i.ToString(), _recentlyUsed[i]);
			}

			writer.WriteEndElement();
		}

		public object DeserializeRecentlyUsedDatasources(XmlReader reader)
		{
			// Every attribute is appended in document order whatever its name, and the list is not
			// cleared first.
			while (reader.MoveToNextAttribute())
			{
				_recentlyUsed.Add(reader.Value);
			}

			reader.Read(); // End Element "RecentlyUsed"
			return _recentlyUsed;
		}

		#endregion
	}
}
