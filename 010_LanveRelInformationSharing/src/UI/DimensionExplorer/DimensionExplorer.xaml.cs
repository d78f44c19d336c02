/*
 * A WPF user control that receives its view model through the Model dependency property and
 * rewires itself each time that property changes. The change callback first detaches the old
 * model, then attaches the new one. Attaching makes the model the DataContext and binds its
 * "ActiveViewModel" two-way to the tab control's selected item, so picking a tab and setting the
 * active view model update each other. Detaching removes that binding and clears the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using LanveRel.InformationSharing.ViewModels.DimensionExplorer;
using Prism.Runtime.Base;
using Prism.Dravovex;

namespace LanveRel.InformationSharing.UI.DimensionExplorer
{
	/// <summary>
	/// Interaction logic for DimensionExplorer.xaml
	/// </summary>
	public partial class DimensionExplorer : UserControl
	{
		/// <summary>
		/// Converter that returns its input value unchanged.
		/// </summary>
		public static readonly GenericConverter<object, object> TabItemProvider
			= new GenericConverter<object, object>(args => args.Value);

		public static DependencyProperty ModelProperty
			= DependencyProperty.Register("Model", typeof(DimensionExplorerViewModel), typeof(DimensionExplorer),
				new PropertyMetadata(null, HandleModelChanged));

		public DimensionExplorerViewModel Model
		{
			get
			{
				return (DimensionExplorerViewModel)GetValue(ModelProperty);
			}
			set
			{
                SetValue(ModelProperty, value);
			}
		}

		private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DimensionExplorer view = (DimensionExplorer)d;
			DimensionExplorerViewModel oldModel = (DimensionExplorerViewModel)e.OldValue, newModel = (DimensionExplorerViewModel)e.NewValue;

			// Detach runs first, so the DataContext it clears is then replaced by the new model;
			// when the new model is null, the DataContext stays null.
			view.DettachModel(oldModel);
			view.AttachModel(newModel);
		}

		private void AttachModel(DimensionExplorerViewModel model)
		{
			if (model == null) return;

			this.DataContext = model;

			// TwoWay means a tab the user selects is written back to the model's ActiveViewModel,
			// and a change made in the model moves the tab selection.
			BindingTools.Bind(model, "ActiveViewModel", this._tabctrl, Selector.SelectedItemProperty, BindingMode.TwoWay);
		}

		private void DettachModel(DimensionExplorerViewModel model)
		{
			if (model != null)
			{
				BindingTools.UnBind(this._tabctrl, Selector.SelectedItemProperty, model, "ActiveViewModel", true);
			}

			DataContext = null;
		}

		public DimensionExplorer()
		{
			InitializeComponent();
		}
	}
}
