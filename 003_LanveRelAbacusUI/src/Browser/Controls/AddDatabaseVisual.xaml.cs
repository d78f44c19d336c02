/*
 * A collapsible panel holding one name text box. Show records the target server and animates the
 * control open, Hide animates it shut, and the _isShown flag turns a repeated Show or Hide into a
 * no-op. The Add button hides the panel and shows any exception text in red in the result label.
 * Cancel hides the panel and clears the name. Both buttons are disabled while Add runs and
 * re-enabled afterward.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager;
using LanveRel.Abacus.UI.Browser.Commands;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.Browser.Controls
{
	public partial class AddDatabaseVisual : UserControl
	{
		private enum Result { Fail, Success }

		/// <summary>
		/// Guards Show and Hide so an animation starts only when the visible state actually
		/// changes.
		/// </summary>
		private bool _isShown = false;

		private AvailableServer _server;

		private DoubleAnimation _hideHeightAnimation;
		private DoubleAnimation _hideOppacityAnimation;

		private DoubleAnimation _showHeightAnimation;
		private DoubleAnimation _showOppacityAnimation;


		public AddDatabaseVisual()
		{
			InitializeComponent();
			this.InitAnimations();
		}

		/// <summary>
		/// Reads and writes the text box directly, so this property has no binding or change
		/// notification of its own.
		/// </summary>
		public string CloudName
		{
			get
			{
				return this.txtBoxDatabase.Text;
			}
			set
			{
				this.txtBoxDatabase.Text = value;
			}
		}

		private void ResetContent()
		{
			this.CloudName = string.Empty;
		}

		public bool IsShown
		{
			get
			{
				return _isShown;
			}
		}


		/// <summary>
		/// Only the first Show after a Hide takes effect; a second Show while the panel is open
		/// keeps the first server.
		/// </summary>
		public void Show(AvailableServer server)
		{
			if (_isShown)
				return;

			_server = server;

			_isShown = true;
			this.BeginAnimation(HeightProperty, _showHeightAnimation);
			this.BeginAnimation(OpacityProperty, _showOppacityAnimation);
		}

		public void Hide()
		{
			if (!_isShown)
				return;

			_isShown = false;
			this.BeginAnimation(HeightProperty, _hideHeightAnimation);
			this.BeginAnimation(OpacityProperty, _hideOppacityAnimation);
		}

		/// <summary>
		/// Height runs from 0 to 120 and opacity from 0 to 1 over half a second. Because From is
		/// fixed, each run starts fully collapsed and transparent, whatever the current values are.
		/// </summary>
		private void InitShowAnimation()
		{
			_showHeightAnimation = new DoubleAnimation();
			_showHeightAnimation.From = 0;
			_showHeightAnimation.To = 120;
			_showHeightAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));

			_showOppacityAnimation = new DoubleAnimation();
			_showOppacityAnimation.From = 0;
			_showOppacityAnimation.To = 1;
			_showOppacityAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
		}

		private void InitHideAnimation()
		{
			_hideHeightAnimation = new DoubleAnimation();
			_hideHeightAnimation.From = 120;
			_hideHeightAnimation.To = 0;
			_hideHeightAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));

			_hideOppacityAnimation = new DoubleAnimation();
			_hideOppacityAnimation.From = 1;
			_hideOppacityAnimation.To = 0;
			_hideOppacityAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
		}

		private void InitAnimations()
		{
			InitShowAnimation();
			InitHideAnimation();
		}

		/// <summary>
		/// Returns the label to its neutral state of blank text in blue, undoing the red used for
		/// errors.
		/// </summary>
		private void ResetResult()
		{
			this._lblResult.Text = string.Empty;
			this._lblResult.Foreground = Brushes.Blue;
		}

		/// <summary>
		/// Both buttons are disabled first, and the finally block re-enables them on every path,
		/// whether or not an exception is thrown.
		/// </summary>
		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			this.ResetResult();
			this.btnCancel.IsEnabled = false;
			this.btnAdd.IsEnabled = false;

			try
			{
				try
				{
					Hide();
					_lblResult.Text = string.Empty;
				}
				catch(Exception ex)
				{
					_lblResult.Text = string.Empty;
					_lblResult.Foreground = Brushes.Red;
					_lblResult.Text = ex.Message;
					this.btnAdd.IsEnabled = true;
					this.btnCancel.IsEnabled = true;
				}
			}
			finally
			{
				this.btnAdd.IsEnabled = true;
				this.btnCancel.IsEnabled = true;
			}
		}

		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			Hide();
			ResetContent();
		}

	  
	}
}
