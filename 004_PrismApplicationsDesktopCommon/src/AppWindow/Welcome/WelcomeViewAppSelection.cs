/*
 * Code-behind for an application-selection panel on the welcome view, plus a small view model that
 * tracks one item while a document loads. One button calls AbacusTools.OpenElasiCubeManager, and
 * another runs a fade transition on the enclosing main transition panel. A static callback gives
 * XAML a placement rule for button tooltips. LoadItemViewModel starts out pending, and
 * UpdateCompletedState marks it completed with or without an error.
 */
#region Using directives

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Prism.Applications.Desktop.Common.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.ViewModels;

#endregion

namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
	/// <summary>
	/// Interaction logic for WelcomeViewAppSelection.xaml
	/// </summary>
	public partial class WelcomeViewAppSelection : UserControl
	{

		/// <summary>
		/// Initializes a new instance of the <see cref="WelcomeViewAppSelection"/> class.
		/// </summary>
		public WelcomeViewAppSelection()
		{
			this.InitializeComponent();
		}

		#region button handlers

		private void renneTiaButton_Click(object sender, RoutedEventArgs e)
		{

			AbacusTools.OpenElasiCubeManager();
		}

		private void prismCubedButton_Click(object sender, RoutedEventArgs e)
		{
			// Walks up the visual tree from this control to the TransitionPanel named
			// "mainTransitionPanel", and hands it the transition configured below.
			TransitionPanel tp = DependencyTools.FindAncestor<TransitionPanel>(this, p => p.Name.Equals("mainTransitionPanel"));
			SlideTransition t = new SlideTransition();
			t.Direction = SlideDirection.Left;
			t.FadeSource = true;
			t.FadeTarget = true;
			// With sliding turned off for both source and target, only the fades show, even though
			// Direction is set to Left.
			t.SlideSource = false;
			t.SlideTarget = false;

			tp.RunTransitionCommand.Execute(t);
		}


		/// <summary>
		/// Returned as a fresh delegate on each read so XAML can bind a Popup or ToolTip
		/// CustomPopupPlacementCallback to DetermineButtonTooltipPlacement.
		/// </summary>
		public static CustomPopupPlacementCallback ButtonTooltipPlacementHandler
		{
			get
			{
				return new CustomPopupPlacementCallback(DetermineButtonTooltipPlacement);
			}
		}

		private static CustomPopupPlacement[] DetermineButtonTooltipPlacement(Size popupSize, Size targetSize, Point offset)
		{

			// Centres the popup horizontally on the target at a fixed 400 units down: for a
			// 200-wide target and 120-wide popup, x = (200 - 120) / 2 = 40.
			return new CustomPopupPlacement[] { 
				new CustomPopupPlacement ( 
					new Point( ( targetSize.Width - popupSize.Width ) / 2d , 400d ),
					PopupPrimaryAxis.Vertical
				),
			};

		}


		#endregion

	}

	/// <summary>
	/// a simple view model for showing a load status within 'loading document' details
	/// </summary>
	public class LoadItemViewModel : ViewModelBase<Runtime.AES.Host.Environment>
	{
		public const string ReportNodeType_Validating = "VALIDATING";
		public const string ReportNodeType_Pages = "PAGES";
		public const string ReportNodeType_Metadata = "METADATA";

		#region ctors
		internal LoadItemViewModel(Runtime.AES.Host.Environment env, LoadDocumentViewModel parent, string title)
			: base(env)
		{
			this.Title = title;
		}
		#endregion

		#region internal methods

		/// <summary>
		/// Sets both flags together, so IsSuccessfull becomes true only when isError is false.
		/// </summary>
		internal void UpdateCompletedState(bool isError)
		{
			this._isCompleted = true;
			this._isError = isError;

			if (this._isError)
			{
				this.Message = WelcomeResources.OpenDocument_LoadingItem_ItemErrorMessage;
			}
			else
			{
				this.Message = String.Empty;
			}

			// These three properties have no setters, so their change notices are raised here by
			// hand; Message raises its own through its setter.
			RaisePropertyChanged("IsCompleted");
			RaisePropertyChanged("IsError");
			RaisePropertyChanged("IsSuccessfull");


		}

		#endregion

		#region public properties

		private string _message;
		private string _title;
		private bool _isCompleted;
		private bool _isError;

		public string Title
		{
			get { return this._title; }
			internal set
			{
				if (this._title == value) return;
				this._title = value;
				RaisePropertyChanged("Title");
			}
		}

		public bool IsCompleted
		{
			get { return this._isCompleted ; }
		}

		public bool IsSuccessfull
		{
			get
			{
				// A pending item reports false for both IsSuccessfull and IsError, so the UI can
				// tell pending, succeeded and failed apart.
				if (!this.IsCompleted) return false;
				return !this._isError;
			}
		}

		public bool IsError
		{
			get { return this._isError; }
		}

		public string Message
		{
			get { return this._message; }
			internal set
			{
				if (this._message == value) return;
				this._message = value;
				RaisePropertyChanged("Message");
			}
		}
		#endregion



	}

}
