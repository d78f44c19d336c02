using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Rendering;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
	/// <summary>
	/// DelimitedQueryControl form
	/// </summary>
	public partial class DelimitedQueryControl : UserControl
	{
		#region Properties & Constructors

		/// <summary>
		/// <see cref="TableQuery"/> property
		/// </summary>
		private TableQuery _tableQuery;

		/// <summary>
		/// <see cref="AllTableQueries"/> property
		/// </summary>
		private TableQueries _tableQueries;

		/// <summary>
		/// <see cref="Env"/> will eventually be passed to the editor view
		/// </summary>
		private Environment _env = null;

		/// <summary>
		/// Tooltip showing the full query preview
		/// </summary>
		private ToolTip _queryTooltip;

		/// <summary>
		/// Initializes this control
		/// </summary>
		public DelimitedQueryControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes this control
		/// </summary>
		/// <param name="tableQuery">The initial value of <see cref="TableQuery"/></param>
		public DelimitedQueryControl(TableQuery tableQuery)
			: this()
		{
			_tableQuery = tableQuery;
		}
		/// <summary>
		/// c'tor
		/// </summary>
		/// <param name="env"></param>
		private DelimitedQueryControl(Environment env)
			: this()
		{
			_env = env;
		}

		/// <summary>
		/// c'tor
		/// </summary>
		/// <param name="env"></param>
		/// <param name="tableQuery"></param>
		private DelimitedQueryControl(Environment env, TableQuery tableQuery)
			: this()
		{
			_tableQuery = tableQuery;
			_env = env;
		}
		/// <summary>
		/// the Env to pass onto the editor view
		/// </summary>
		public Environment Env
		{
			get { return _env; }
			set { _env = value; }
		}
		/// <summary>
		/// Used to popup -all and -apply to all if null
		/// </summary>
		public TableQueries AllTableQueries
		{
			get { return _tableQueries; }
			set { _tableQueries = value; }
		}

		/// <summary>
		/// The <see cref="TableQuery"/> that specifies this control
		/// </summary>
		public TableQuery TableQuery
		{
			get { return _tableQuery; }
			set 
			{
				_tableQuery = value; 
				if(_tableQuery == null)
				{
					lblQueryPreviewText.Text = string.Empty;
				}
				else
				{
					lblQueryPreviewText.Text = _tableQuery.Query;
				}
			}
		}

		/// <summary>
		/// True, if the query preview of this control matches its <see cref="TableQuery"/>
		/// </summary>
		public bool IsDirty
		{
			get 
			{
				if (TableQuery == null)
				{
					return string.IsNullOrEmpty(lblQueryPreviewText.Text);
				}
				// When a query is set, the preview counts as matching only if it equals the query
				// text exactly; a null query matches only an empty preview.
				return (TableQuery.Query.Equals(lblQueryPreviewText.Text));
			}
		}
		#endregion

		#region Event Handlers and event raising

		/// <summary>
		/// Handles user click on 'Edit' button
		/// </summary>
		/// <param name="sender"><see cref="btnEdit"/></param>
		/// <param name="e">NA</param>
		private void btnEdit_Click(object sender, EventArgs e)
		{
			// Without an environment no editor can be opened, so the click does nothing.
			if (_env == null) return;
			PrismDialogResultArgs res = _env.FrameManager.ShowFloatingModal(typeof(DelimitedEditorView)
																		   , new object[] { TableQuery });
			if (res.DialogResult != DialogResult.OK) return;
			// The editor returns a two-element array: index 0 holds the edited TableQuery and
			// index 1 the chosen action. Choosing apply-to-all with no AllTableQueries set falls
			// back to updating only this control's query.
			if ((DelimitedEditorView.ReturnedAction)(((object[])res.ReturnValues)[1])
				== DelimitedEditorView.ReturnedAction.Table
				|| (_tableQueries == null 
				&& (DelimitedEditorView.ReturnedAction)(((object[])res.ReturnValues)[1])
				== DelimitedEditorView.ReturnedAction.All))
			{
				TableQuery newAppliedTableQuery = ((object[])res.ReturnValues)[0] as TableQuery;
				TableQuery.Delimiter = newAppliedTableQuery.Delimiter;
				// The delimited query is rebuilt from this control's own table and schema names,
				// so only the delimiter is taken from the edited copy.
				TableQuery.DelimitedDefinedQuery = ODBC.TableQuery.GetQuery(TableQuery.TableName, TableQuery.SchemaName, TableQuery.Delimiter);
				TableQuery.UserDefinedQuery = newAppliedTableQuery.UserDefinedQuery;
				TableQuery.QueryMode = newAppliedTableQuery.QueryMode;
			}
			else
			{
				// Apply-to-all forces every query into Delimited mode and shares the new
				// delimiter, discarding each table's own mode; user-defined text is not copied
				// here.
				_tableQueries.ForEach((tableQuery) =>
					{
						TableQuery fromRes = ((object[])res.ReturnValues)[0] as TableQuery;
						tableQuery.QueryMode = ODBC.TableQuery.Mode.Delimited;
						tableQuery.Delimiter = fromRes.Delimiter;
						tableQuery.DelimitedDefinedQuery = ODBC.TableQuery.GetQuery(tableQuery.TableName, tableQuery.SchemaName, tableQuery.Delimiter);
					});
			}
			// The comparison must run before the preview is overwritten, otherwise the event could
			// never fire.
			bool changed = !(lblQueryPreviewText.Text.Equals(TableQuery.Query));
			lblQueryPreviewText.Text = TableQuery.Query;
			if (changed) OnTableQuery_QueryUpdated(new TableQueryEventArgs(TableQuery.Query));
		}

		/// <summary>
		/// Handles user click on query prevew mouse over
		/// </summary>
		/// <param name="sender"><see cref="lblQueryPreviewText"/></param>
		/// <param name="e">NA</param>
		private void lblQueryPreviewText_MouseHover(object sender, EventArgs e)
		{
			if (_queryTooltip == null)
			{
				_queryTooltip = new ToolTip();
			}
			// The tooltip is created on first hover and reused, so it shows the full query even
			// when the label cuts it off.
			_queryTooltip.SetToolTip(lblQueryPreviewText, lblQueryPreviewText.Text);
		}

		/// <summary>
		/// Handles user leave mouse from query prevew
		/// </summary>
		/// <param name="sender"><see cref="lblQueryPreviewText"/></param>
		/// <param name="e">NA</param>
		private void lblQueryPreviewText_MouseLeave(object sender, EventArgs e)
		{
			if(_queryTooltip == null) return;
			_queryTooltip.Hide(this);
		}
		#endregion

		#region Exposed Events
		/// <summary>
		/// Fires when <see cref="TableQuery"/> udates
		/// </summary>
		public event TableQueryEventHandler TableQuery_QueryUpdated;
		/// <summary>
		/// Raises the <see cref="TableQuery_QueryUpdated"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TableQueryEventArgs"/> value that provides the data to the event.</param>
		protected virtual void OnTableQuery_QueryUpdated(TableQueryEventArgs e)
		{
			// Raised only when the preview text actually changed, with the new query string as the
			// argument.
			if (TableQuery_QueryUpdated != null)
				TableQuery_QueryUpdated(this, e);
		}

		#endregion
	}

	#region Event delegates
	/// <summary>
	/// The delegate that subscribes to the <see cref="DelimitedQueryControl.TableQuery_QueryUpdated"/> event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A <see cref="TableQueryEventArgs"/> value that provides the data to the event.</param>
	public delegate void TableQueryEventHandler(object sender, TableQueryEventArgs e);

	/// <summary>
	/// Contains data for the <see cref="DelimitedQueryControl.TableQuery_QueryUpdated"/> event.
	/// </summary>
	public class TableQueryEventArgs : EventArgs
	{
		/// <summary>
		/// Holds instance of the value passed to the ctor
		/// </summary>
		private object _newValue;

		/// <summary>Initializes a new instance of the TableQueryEventArgs class.</summary>
		/// <param name="newValue">The valuepassed to the ctor</param>
		public TableQueryEventArgs(object newValue)
		{
			_newValue = newValue;
		}

		/// <summary>Gets or sets the new value being passed to the event handler.</summary>
		/// <value>Gets or sets the new value being passed to the event handler.</value>
		public object NewValue
		{
			get { return _newValue; }
			set { _newValue = value; }
		}
	}
	#endregion
}
