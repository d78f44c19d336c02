/*
 * The BeginUpdate and EndUpdate messages walk every environment's DataView. BeginUpdate turns off
 * the explorer's jump-on-add behaviour and suspends tree updates, and EndUpdate restores both, so
 * the two are meant to be sent as a pair around bulk additions of repository nodes. JumpTo reads a
 * tag and an environment from its parameters, finds the matching node in that environment's active
 * data source and selects it. DatasourceActivatedCommand carries the newly active
 * DataSourceDocument through its own Execute overload. Its body does nothing, and a null document
 * means the data source was cleared.
 */
using System;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.Visualization.CustomControls;
using LanveRel.InformationSharing.Views.MetaDataView;
using Prism.Runtime.Base;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView {
	[CommandSettings("DataView.BeginUpdate")]
	public class BeginUpdate : Message {

		public const string Key = "DataView.BeginUpdate";

		public BeginUpdate()
			: base(null) {
		}

		BeginUpdate(Messenger doc)
			: base(doc) {
		}

		protected override void SetData(params object[] args) {
		}

		/// <summary>
		/// Environments without a DataView are skipped, because the as-cast yields null. Each call
		/// must later be balanced by EndUpdate, which sets JumpWhenAddingRepositoryNodes back to
		/// true and ends the tree update.
		/// </summary>
		public override void ExecutionBody() {
			foreach (Environment env in ApplicationInstance.Instance.Environments) {
				DataView dV = env.RVT.GetView(typeof(DataView)) as DataView;
				if (dV != null) {
					dV.DataExplorer.JumpWhenAddingRepositoryNodes = false;
					dV.DataExplorer.Tree.BeginUpdate();
				}
			}
		}

		public override object Clone() {
			return new BeginUpdate(Document);
		}
	}

	[CommandSettings("DataView.JumpTo")]
	[MessageParameter(JumpTo.PARAM_TAG, typeof(object), false)]
	[MessageParameter(JumpTo.PARAM_ENV, typeof(Environment), false)]
	public class JumpTo : Message {

		public const string PARAM_ENV = "env";
		public const string PARAM_TAG = "tag";

		public const string Key = "DataView.JumpTo";

		private object _tag;

		public JumpTo()
			: base(null) {
			SaveExecutingEnvironment = true;
		}

		JumpTo(Messenger doc)
			: base(doc) {
			SaveExecutingEnvironment = true;
		}

		protected override void SetData(params object[] args) {
		}

		public override void ExecutionBody() {
			object tag = GetValue(PARAM_TAG);
			// The PARAM_ENV parameter must hold an Environment, since its view collection is read
			// straight away.
			Environment env = GetValue(PARAM_ENV) as Environment;
			DataView dV = env.RVT.GetView(typeof(DataView)) as DataView;
			// Nothing happens unless the environment has a DataView with an active data source.
			if ((dV != null) && (dV.DataExplorer.ActiveDatasource != null)) {
				CustomTreeNode node = null;
				if (tag is Set) {
					// A set is matched only if it belongs to the active data source. It is then
					// located by its dimensionality caption plus its own caption, not by object
					// identity.
					if ((tag as Set).DataSource == dV.DataExplorer.ActiveDatasource.DataSource)
						node = dV.DataExplorer.GetSetNode((tag as Set).Dimensionality.Caption, (tag as Set).Caption);
				} else if (tag is CalculatedMember) {
					// A calculated member can only be found when it sits in a measure dimension of
					// the active data source. Members of other dimension types leave node null.
					if (((tag as CalculatedMember).ParentDimension.DimensionType == Prism.Libraries.QuestionComposition.Data.DimensionTypes.Measure) && ((tag as CalculatedMember).ParentDataSource == dV.DataExplorer.ActiveDatasource.DataSource))
						node = dV.DataExplorer.GetCalculationNode(((tag) as CalculatedMember).Caption);
				} else if (tag is QuestionDocument) {
					if ((tag as QuestionDocument).DataSourceDocument == dV.DataExplorer.ActiveDatasource)
						node = dV.DataExplorer.GetQuestionNode((tag as QuestionDocument).Title);
				}else{
					// Any tag that is not a Set, CalculatedMember or QuestionDocument raises
					// NotImplementedException naming its type.
					throw new NotImplementedException("JumpTo doesnt support" + tag.GetType().ToString());
				}

				// A tag from another data source, or one with no matching node, leaves the current
				// selection unchanged.
				if (node != null)
					dV.DataExplorer.Tree.JumpTo(node, ShowNodeType.Select);
			}
		}

		public override object Clone() {
			return new JumpTo(Document);
		}
	}

	[CommandSettings("DataView.EndUpdate")]
	public class EndUpdate : Message {

		public const string Key = "DataView.EndUpdate";

		public EndUpdate()
			: base(null) {
		}

		EndUpdate(Messenger doc)
			: base(doc) {
		}

		protected override void SetData(params object[] args) {
		}

		public override void ExecutionBody() {
			foreach (Environment env in ApplicationInstance.Instance.Environments) {
				DataView dV = env.RVT.GetView(typeof(DataView)) as DataView;
				if (dV != null) {
					dV.DataExplorer.JumpWhenAddingRepositoryNodes = true;
					dV.DataExplorer.Tree.EndUpdate();
				}
			}
		}

		public override object Clone() {
			return new EndUpdate(Document);
		}
	}

	[CommandSettings("DataView.DatasourceActivated", true, true)]
	public class DatasourceActivatedCommand : EnvCommand {

		public const string Key = "DataView.DatasourceActivated";

		private DataSourceDocument _dsdoc;

		/// <summary>
		/// The command is neither shown in the UI nor recorded for undo.
		/// </summary>
		public DatasourceActivatedCommand(Environment env)
			: base(env) {
			SupportUI = false;
			SupportUndo = false;
		}

		public DataSourceDocument DatasourceDocument {
			get {
				return _dsdoc;
			}
			internal set {
				_dsdoc = value;
			}
		}

		/// <summary>
		/// When true DatasourceDocument is not valid
		/// </summary>
		public bool DatasourceCleared {
			get {
				return _dsdoc == null;
			}
		}

		
		/// <summary>
		/// The document is stored before base.Execute runs, so it is already available while
		/// execution proceeds. Passing null makes DatasourceCleared true.
		/// </summary>
		internal void Execute(DataSourceDocument dsdoc) {
			_dsdoc = dsdoc;
			base.Execute();
		}

		public override void ExecutionBody() {
		}

		/// <summary>
		/// The clone keeps the environment but not the document, so it reports DatasourceCleared as
		/// true until Execute is called on it.
		/// </summary>
		public override object Clone() {
			return new DatasourceActivatedCommand(Environment);
		}

	}

}
