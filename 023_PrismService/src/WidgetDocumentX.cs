/*
 * Widget document for the web service that relays its life cycle to the dashboard as events. When
 * data is assigned, it subscribes to metadata and selection changes, applies default datetime
 * masks, and re-raises each change as a widget event. The begin-update and end-update command
 * callbacks raise start and end events. At end-update, the query result is built by the
 * overridable GetQueryResult, released, saved in ServiceStorage, and sent with a hash of the
 * title, DID and type. Every dashboard call goes through GetDashboard, which only works in a
 * ServiceEnvironment.
 */
using System;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES;
using System.Security.Cryptography;
using System.Text;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.Base.Exceptions;
using System.Xml;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Resources;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Service.Widgets.Data;
using System.IO;

namespace Prism.Service
{
	/// <summary>
	/// This is the document used by the web service.
	/// </summary>
	public class WidgetDocumentX : WidgetDocumentV2, IServiceWidget
	{
		private string _type;
		private string _style;
		private string _options;
		private string _titleStyle;
		private WidgetType _widgetType;

		public WidgetDocumentX(string title, IContext parent) : base(title, parent) { } 
		public WidgetDocumentX(IContext parent) : this(string.Empty, parent) { }
		public WidgetDocumentX(IContext parent, string did) : base(parent, did) { }

		/// <summary>
		/// Public entry point for running the protected Init.
		/// </summary>
		public void InitTemp() //I NEVAR! Init shud NEVAR be exposed publically!
		{
			Init();
		}

		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}
		public string Options
		{
			get { return _options; }
			set { _options = value; }
		}
		public string TitleStyle
		{
			get { return _titleStyle; }
			set { _titleStyle = value; }
		}
		public string Style
		{
			get { return _style; }
			set { _style = value; }
		}

		public WidgetType WidgetTypeTEMPSUPPORT
		{
			get { return _widgetType; }
			set { _widgetType = value; }
		}

		public bool ShowTitle { get; set; }

		/// <summary>
		/// Base64 MD5 of the UTF-16 bytes of title, DID and runtime type name joined with no
		/// separator. So title "a" with DID "bc" hashes the same as title "ab" with DID "c" on the
		/// same type.
		/// </summary>
		public string GetHash()
		{
			return Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.Unicode.GetBytes(Title + DID + GetType().Name)));
		}

		/// <summary>
		/// Default result: the stored query result, reduced to its light form when it implements
		/// IConvertibleToLightResult. Subclasses override this to return JSON.
		/// </summary>
		protected virtual object GetQueryResult()
		{
			object res = Data.QueryResult;

			if (res is IConvertibleToLightResult<object>)
				res = ((IConvertibleToLightResult<object>)res).GetLightResult();
			return res;
		}

		/// <summary>
		/// Runs in the end-update finally block, so the document does not keep the full result
		/// after it has been stored.
		/// </summary>
		protected virtual void ReleaseQueryResult()
		{
			Data.QueryResult = null;
		}

		/// <summary>
		/// Creates additional info to complement the query result. 
		/// These data are usually used to evaluate state of the chart with external stuff, eg. D&amp;B formulas 
		/// </summary>
		/// <returns></returns>
		protected virtual object GetAdditionalInfo()
		{
			return null;
		}

		/// <summary>
		/// queryResult and additionInfo are not put into the event. It carries the DID, the current
		/// selection JAQL (null when there is no data or no selection panel) and the hash.
		/// </summary>
		public virtual WidgetQueryEndEventArgs GetWidgetQueryEndArgs(object queryResult, object additionInfo, string hash)
		{
			object selection = null;
			if (Data != null && Data.SelectionPanel != null)
			{
				selection = DynamicMetadataFactory.GetSelectionJaql(Data.SelectionPanel);
			}

			return new WidgetQueryEndEventArgs("Widget_EndUpdate", DID, null, selection, null, hash);
		}

		/// <summary>
		/// These empty overrides give the document no context commands, commands or command
		/// listeners of its own.
		/// </summary>
		protected override void InitializeContextCommands()
		{
			//IKnowHowToAnnounceMyselfIfYouCare
		}
		protected override void InitializeCommands()
		{
			//IKnowHowToAnnounceMyselfIfYouCare
		}
		protected override void InitializeCommandListeners()
		{
			//IKnowHowToAnnounceMyselfIfYouCare
		}

		/// <summary>
		/// Only the setter is overridden. The getter is the inherited one, so inside the setter
		/// Data returns the old value before base.Data is assigned and the new value after.
		/// </summary>
		public override WidgetData Data
		{
			set
			{
				// Handlers are detached from the old data before it is replaced. Without this, the
				// old WidgetData would keep raising events into this document.
				if (Data != null)
				{
					Data.MetadataChanged -= OnMetadataChanged;

					if (Data.SelectionPanel != null)
					{
						Data.SelectionPanel.SelectionChanged -= OnSelectionChanged;
					}
				}

				base.Data = value;
				if (value != null)
				{
					value.MetadataChanged += OnMetadataChanged;

					if (value.SelectionPanel != null)
					{
						value.SelectionPanel.SelectionChanged += OnSelectionChanged;
					}
				}

				if (value != null)
				{
					// Data is now the new value, so the default datetime mask is applied to the
					// panel items it enumerates.
					DefaultFormatExtensions.TryApplyDefaultDateTimeMask(Data.Panels.EnumerateAll());
				}				
			}
		}

		/// <summary>
		/// Each metadata change kind first applies the default datetime mask to the affected items,
		/// then is re-raised on the dashboard as the matching widget event. Unrecognised kinds are
		/// ignored. These handlers rely on a ServiceEnvironment, since GetDashboard returns null
		/// otherwise.
		/// </summary>
		protected virtual void OnMetadataChanged(object sender, MetadataChangedArgs e)
		{
			if (e is MetadataAddedArgs)
			{
				var mae = (MetadataAddedArgs)e;
				DefaultFormatExtensions.TryApplyDefaultDateTimeMask(mae.Items);
				GetDashboard().RaiseDashboardEvent(new WidgetMetadataAddedEventArgs(this, mae));
			}
			else if (e is MetadataItemUpdatedArgs)
			{
				var miu = (MetadataItemUpdatedArgs)e;
				DefaultFormatExtensions.TryApplyDefaultDateTimeMask(miu.Item);
				GetDashboard().RaiseDashboardEvent(new WidgetMetadataItemUpdatedEventArgs(this, miu));
			}
			else if (e is MetadataReplacedArgs)
			{
				var mr = (MetadataReplacedArgs)e;
				DefaultFormatExtensions.TryApplyDefaultDateTimeMask(mr.NewItem);
				GetDashboard().RaiseDashboardEvent(new WidgetMetadataItemReplacedEventArgs(this, mr));
			}
			else if (e is MetadataRemovedArgs)
			{
				var mr = (MetadataRemovedArgs)e;
				DefaultFormatExtensions.TryApplyDefaultDateTimeMask(mr.Items);
				GetDashboard().RaiseDashboardEvent(new WidgetMetadataRemovedEventArgs(this, mr));
			}
		}

		protected virtual void OnSelectionChanged(object sender, SelectionChangedArgs e)
		{
			object selection = null;
			if (Data.SelectionPanel != null)
			{
				selection = DynamicMetadataFactory.GetSelectionJaql(Data.SelectionPanel);
			}

			// The change and source values are sent lowercased. An enum value whose name is
			// Replace, for instance, would be sent as "replace".
			GetDashboard().RaiseDashboardEvent(new WidgetSelectionChangedEventArgs(DID, null, e.Change.ToString().ToLower(), e.Source.ToString().ToLower(), selection));
		}

		/// <summary>
		/// Receives the end of query update command execution and 
		/// launches an official end query event.
		/// </summary>
		/// <param name="command"></param>
		/// <param name="e"></param>
		public override void CommandExecutionFinished_EndUpdateCommand(EndUpdateCommand command, CommandEventArgs e)
		{
			// Order matters here. The result and additional info are built first, and the stored
			// query result is released even if building threw. Only then is the outcome saved and
			// the end-update event raised.
			object result = null;
			object additionalInfo = null;
			try
			{
				result = GetQueryResult();
				additionalInfo = GetAdditionalInfo();
			}
			catch (Exception ex)
			{
				// If either call throws, result becomes an ErrorResult that is stored and
				// announced like a normal result, and additionalInfo stays null.
				result = new ErrorResult(Data, string.Format(Errors.QueryError_Population, ex.Message), ex);
			}
			finally
			{
				ReleaseQueryResult();
			}

			ServiceStorage.SetWidgetData(this, result, additionalInfo);

			//Fire that off!
			GetDashboard().RaiseDashboardEvent(GetWidgetQueryEndArgs(result, additionalInfo, GetHash()));
		}

		public void CommandExecutionFinished_BeginUpdateCommand(BeginUpdateCommand command, CommandEventArgs e)
		{
			//fire that off
			GetDashboard().RaiseDashboardEvent(new WidgetEventArgs("Widget_BeginUpdate", DID, null));
		}

		string IServiceWidget.Tooltip
		{
			get { return Tooltip; }
			set { Tooltip = value; }
		}

		public string GetXml()
		{
			var sb = new StringBuilder();
			using (var sw = new StringWriter(sb))
			{
				using (var writer = new XmlTextWriter(sw))
				{
					writer.Formatting = Formatting.None;
					// A newly generated GUID string is passed to Serialize on every call, and the
					// writer emits no indentation.
					Serialize(Guid.NewGuid().ToString(), false, writer);
					writer.Flush();
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Empty override: commands routed to this document are not processed here.
		/// </summary>
		public override void OnProcessCommand(ICommand command, CommandEventArgs e)
		{
			//no code here
		}

		public PrismDashboard GetDashboard()
		{
			// Returns null when the environment is not a ServiceEnvironment.
			ServiceEnvironment env = GetEnvironment() as ServiceEnvironment;
			if (env == null) return null;
			return env.Dashboard;
		}

		//usually used for changing DID on a temp doc before saving it to a dashboard
		public void UpdateDID(string did)
		{
			// Rejects a null or empty DID, then rekeys the document in the parent's children and
			// in the environment's RDT before storing the new DID. This keeps lookups by the new
			// id consistent. The parent must be a Document.
			PrismNullArgumentException.VerifyNotNullOrEmpty(did, "DID");
			((Document)Parent).Children.ChangeKey(_DID, did);
			_env.RDT.ChangeKey(_DID, did);
			_DID = did;
		}

		//no theme here
		protected override void InitTheme()
		{
		}
	}
}
