/*
 * Wraps one notification element in a row with a close button and, when closed, asks its owning
 * NotificationPanel to remove it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Dravovex.Controls.Window
{
	/// <summary>
	/// Interaction logic for NotificationItem.xaml
	/// </summary>
	public partial class NotificationItem : UserControl
	{
		private UIElement _content = null;
		private NotificationPanel _host = null;
		
		public NotificationItem()
		{
			InitializeComponent();
		}
		public NotificationItem(NotificationPanel host)
			: this()
		{
			_host = host;
		}
		public NotificationItem(NotificationPanel host, UIElement content)
			: this(host)
		{
			this.NotificationContent = content;
		}

		public UIElement NotificationContent
		{
			get
			{
				return _content;
			}
			set
			{
				// The previous element leaves the grid first, so only one notification sits in
				// column 0.
				if (_content != null)
					_grid.Children.Remove(_content);

				_content = value;
				_content.SetValue(Grid.ColumnProperty, 0);
				_grid.Children.Add(_content);
			}
		}

		public void Close()
		{
			// An item built without a host cannot remove itself, so Close does nothing.
			if (_host == null)
				return;

			_host.Remove(this);
		}

		private void Btn_Close_Clicked(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
	}
}
