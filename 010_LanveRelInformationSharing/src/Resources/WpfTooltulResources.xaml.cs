using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows;

namespace LanveRel.InformationSharing.Resources
{
	[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
	public class WpfTooltulResources : ResourceDictionaryExt, IComponentConnector, IStyleConnector
	{
		public static readonly PopupTooltulItemTemplateSelector TooltulItemTemplateSelector = new PopupTooltulItemTemplateSelector();
		private bool _contentLoaded;

		public static readonly GenericConverter<Item, System.Windows.Thickness> ButtonBorderThicknessProvider = new GenericConverter<Item, System.Windows.Thickness>(delegate(GenericConverterArgs<Item> args)
		{
			int depth = args.Value.Depth;
			System.Windows.Thickness result = new System.Windows.Thickness(0.0);
			if (depth % 2 == 1)
			{
				result.Top = 1.0;
				result.Bottom = 1.0;
				if (args.Value.IsFirst)
				{
					result.Left = 1.0;
				}
				if (args.Value.IsLast)
				{
					result.Right = 1.0;
				}
			}
			else
			{
				result.Left = 1.0;
				result.Right = 1.0;
				if (args.Value.IsFirst)
				{
					result.Top = 1.0;
				}
				if (args.Value.IsLast)
				{
					result.Bottom = 1.0;
				}
			}
			return result;
		});

		public static readonly GenericConverter<Item, Brush> ButtonBackgroundProvider = new GenericConverter<Item, Brush>(delegate(GenericConverterArgs<Item> args)
		{
			int depth = args.Value.Depth;
			LinearGradientBrush linearGradientBrush = new LinearGradientBrush(new GradientStopCollection(new[] {
				new GradientStop(Color.FromArgb(150, Colors.LightSlateGray.R, Colors.LightSlateGray.G, Colors.LightSlateGray.B), 0.0),
				new GradientStop(Color.FromArgb(200, Colors.LightSlateGray.R, Colors.LightSlateGray.G, Colors.LightSlateGray.B), 0.5),
				new GradientStop(Color.FromArgb(240, Colors.LightSlateGray.R, Colors.LightSlateGray.G, Colors.LightSlateGray.B), 1.0)
			}))
			{
				StartPoint = new System.Windows.Point(0.0, 0.0)
			};
			if (depth % 2 == 1)
			{
				linearGradientBrush.EndPoint = new System.Windows.Point(0.0, 1.0);
			}
			else
			{
				linearGradientBrush.EndPoint = new System.Windows.Point(1.0, 0.0);
			}
			return linearGradientBrush;
		});

		private static System.Windows.ResourceDictionary Instance => Prism.Dravovex.SharedDictionaries.Get("/LanveRel.InformationSharing;component/Resources/WpfTooltulResources.xaml");

		public static System.Windows.Style ExpandablePanelPopupStyle => (System.Windows.Style)Instance["expandablePanelPopupStyle"];

		public static System.Windows.DataTemplate TooltulExpandableItemTemplate => (DataTemplate)Instance["tooltulExpandableItemTemplate"];

		public static System.Windows.DataTemplate VerticalButtonTemplate => (DataTemplate)Instance["vButtonTemplate"];

		public static System.Windows.DataTemplate VerticalToggleButtonTemplate => (DataTemplate)Instance["vToggleButtonTemplate"];

		public static System.Windows.DataTemplate VerticalSeparatorTemplate => (DataTemplate)Instance["vSeparatorTemplate"];

		public static System.Windows.DataTemplate HorizontalButtonTemplate => (DataTemplate)Instance["hButtonTemplate"];

		public static System.Windows.DataTemplate HorizontalSeparatorTemplate => (DataTemplate)Instance["hSeparatorTemplate"];

		public static System.Windows.DataTemplate TooltulExpandableListItemTemplate => (DataTemplate)Instance["tooltulExpandableListItemTemplate"];

		public WpfTooltulResources()
		{
			InitializeComponent();
		}

		private void FlyingContentHostBehavior_Showing(object sender, CancelableArgs<FlyingContentBehavior> e)
		{
			Item obj = (Item)e.Args.AffectedElement.DataContext;
			((System.ComponentModel.CancelEventArgs)e).Cancel = !obj.HasItems;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri("/LanveRel.InformationSharing;component/resources/wpftooltulresources.xaml", UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		void IComponentConnector.Connect(int connectionId, object target)
		{
			_contentLoaded = true;
		}

		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IStyleConnector.Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			default:
				return;
			case 1:
				((FlyingContentHostBehavior)target).Showing += FlyingContentHostBehavior_Showing;
				return;
			case 2:
				((FlyingContentHostBehavior)target).Showing += FlyingContentHostBehavior_Showing;
				return;
			}
		}
	}
}
