/*
 * Displays the open-documents part of the welcome screen. The view model comes from the
 * DataContext: each DataContext change is copied into the read-only Model property, whose change
 * callback drops the observer kept for the previous model and builds a new one over the new
 * model's LoadDocumentViewModel. Static converters supply recent-item captions, with a path such
 * as C:\docs\report.pdf shown as report, and last-accessed tooltips.
 */
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
	/// <summary>
	/// Interaction logic for OpenDocumentsView.xaml
	/// </summary>
	public partial class OpenDocumentsView : UserControl
	{
		/// <summary>
		/// Registered read-only, so only the private Model setter can write through this key and
		/// bindings cannot replace the model.
		/// </summary>
		public static readonly DependencyPropertyKey ModelPropertyKey
			= DependencyProperty.RegisterReadOnly("Model", typeof(OpenDocumentsViewModel), typeof(OpenDocumentsView),
			new PropertyMetadata(null, new PropertyChangedCallback(HandleModelChanged)));

		public static readonly DependencyProperty ModelProperty = ModelPropertyKey.DependencyProperty;

		/* Controls caption converters */
		public static readonly GenericConverter<string, String> RecentItemsCaptionProvider
			= new GenericConverter<string, string>(arg => System.IO.Path.GetFileNameWithoutExtension(arg.Value));

		/// <summary>
		/// A null Recent gives a null tooltip instead of a formatted one; otherwise the last access
		/// time fills the placeholder in the LastAccessed resource.
		/// </summary>
		public static readonly GenericConverter<RecentService.Recent, String> RecentItemsTooltipLastModifiedProvider
			= new GenericConverter<RecentService.Recent, string>(arg =>
				{
					if (arg.Value == null) return null;
					return string.Format(WelcomeResources.LastAccessed, arg.Value.LastAccessed);
				});

		InstanceObserver<LoadDocumentViewModel> _docLoadViewModelObserver;

		public OpenDocumentsView()
		{
			InitializeComponent();
		}

		public OpenDocumentsViewModel Model
		{
			get { return (OpenDocumentsViewModel)GetValue(ModelProperty); }
			private set { SetValue(ModelPropertyKey, value); }
		}

		static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			OpenDocumentsView view = (OpenDocumentsView)d;
			// The old value is handled first, so the observer for the previous model is released
			// before a new one is made and only one model is watched at a time.
			OpenDocumentsViewModel model = (OpenDocumentsViewModel)e.OldValue;
			if (model != null)
			{
				if (view._docLoadViewModelObserver != null)
					view._docLoadViewModelObserver.UnregisterHandler("IsLoadingDocument");

				view._docLoadViewModelObserver = null;
			}

			model = (OpenDocumentsViewModel)e.NewValue;
			if (model != null)
			{
				view._docLoadViewModelObserver = new InstanceObserver<LoadDocumentViewModel>(model.LoadDocumentViewModel);
				view._docLoadViewModelObserver.RegisterHandler("IsVisible", view.HandleIsLoadingChanged);
			}
		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == DataContextProperty)
			{
				// The cast requires the DataContext to be an OpenDocumentsViewModel or null; any
				// other type throws InvalidCastException here.
				this.Model = (OpenDocumentsViewModel)e.NewValue;
			}
		}

		void HandleIsLoadingChanged(LoadDocumentViewModel viewModel)
		{
		}
	}
}
