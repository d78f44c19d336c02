/*
 * Wraps an Edge model as a child of a DiagramViewModel and resolves its two endpoint models to the
 * ColumnViewModels the diagram shows. Highlighting an edge also highlights its start and end
 * columns. Endpoints that are MergedColumn models are looked up in the parent's
 * MergedColumnsTable. Other endpoints are looked up through their table in the parent's Tables.
 * Both endpoints read as null until the view model is loaded.
 */
using Prism.Runtime.Base.ObjectModel;
using System.Xml.Serialization;
using System.ComponentModel.Composition;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	public class EdgeViewModel : ViewModelHierarchyItem<AbacusEnvironment, DiagramViewModel, Edge>, IDiagramElementViewModel
	{
		#region Fields

		private vmLmnt _diagramHostViewModel;
		private bool _isHighlighted;

		#endregion

		#region Constructors

		public EdgeViewModel()
		{
		}

		public EdgeViewModel(DiagramViewModel parent, Edge model)
			: base(parent, model)
		{
		}

		#endregion

		#region Public Properties

		public bool IsHighlighted
		{
			get { return _isHighlighted; }
			set
			{
				// A repeated set returns here. So if a column sets this edge back to the value it
				// already has, the change stops instead of bouncing between edge and column.
				if (value == _isHighlighted)
					return;
				_isHighlighted = value;
				RaisePropertyChanged("IsHighlighted");
				ColumnViewModel start = Start;
				// Each column is only set when it differs, so each column gets at most one change
				// per edge change.
				if (start != null && start.IsHighlighted != value)
					start.IsHighlighted = value;
				ColumnViewModel end = End;
				if (end != null && end.IsHighlighted != value)
					end.IsHighlighted = value;
			}
		}

		[XmlElement]
		public vmLmnt DiagramHostViewModel
		{
			get { return _diagramHostViewModel; }
			set
			{
				if (_diagramHostViewModel == value)
					return;
				_diagramHostViewModel = value;
				RaisePropertyChanged("DiagramHostViewModel");
			}
		}

		#endregion

		public ColumnViewModel Start
		{
			get
			{
				// Returns null before loading or when the edge has no start, so callers must
				// handle a missing endpoint.
				if (!IsLoaded || Model.Start == null)
					return null;
				if (Model.Start is MergedColumn)
                    return ParentViewModel.MergedColumnsTable.Columns[Model.Start];
				// A null table result means the parent has no view model for the start column's
				// table. The getter then returns null instead of indexing into it.
				TableViewModel table = ParentViewModel.Tables[Model.Start.Table];
				if (table == null)
					return null;
				return table.Columns[Model.Start];
			}
		}

		public ColumnViewModel End
		{
			get
			{
				// Mirrors Start for the end column: null before loading or when there is no end,
				// merged columns come from MergedColumnsTable, and a missing table yields null.
				if (!IsLoaded || Model.End == null)
					return null;
				if (Model.End is MergedColumn)
                    return ParentViewModel.MergedColumnsTable.Columns[Model.End];
				TableViewModel table = ParentViewModel.Tables[Model.End.Table];
				if (table == null)
					return null;
				return table.Columns[Model.End];
			}
		}
	}
}
