/*
 * A WPF window for the servers of one AbacusEnvironment. It binds to itself and exposes the
 * environment, plus a SelectableServerListVM built from that environment and its Servers list, as
 * dependency properties.
 */
using System;
using System.Windows;
using LanveRel.Abacus.UI.Management.ViewModels;
using Prism.Dravovex.Windows;

namespace LanveRel.Abacus.UI.Management.Views
{
	public partial class ManageServersWindow : WindowBase
	{
		public static readonly DependencyProperty VMProperty =
			DependencyProperty.Register("VM", typeof(SelectableServerListVM), typeof(ManageServersWindow));

		public SelectableServerListVM VM
		{
			get { return (SelectableServerListVM)GetValue(VMProperty); }
			set { SetValue(VMProperty, value); }
		}

		public static readonly DependencyProperty EnvironmentProperty =
			DependencyProperty.Register(
				"Environment",
				typeof(AbacusEnvironment), 
				typeof(ManageServersWindow), 
				new PropertyMetadata(null, Environment_Changed));
		
		private ManageServersWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs the private constructor first, so InitializeComponent has already built the visual
		/// tree. It then makes the window its own DataContext so that XAML bindings resolve against
		/// VM and Environment.
		/// </summary>
		public ManageServersWindow(AbacusEnvironment env)
			: this()
		{
			DataContext = this;

			Environment = env;

			VM = new SelectableServerListVM(env, env.Servers);
		}

		private static void Environment_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
		} 
		
		public AbacusEnvironment Environment
		{
			get { return (AbacusEnvironment)GetValue(EnvironmentProperty); }
			set { SetValue(EnvironmentProperty, value); }
		}

		/// <summary>
		/// Base close handling runs first, then the view model's selection is cleared.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			if (this.VM != null)
				this.VM.Selected = null;
		}

	}
}
