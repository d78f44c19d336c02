/*
 * A popup that can take focus, closes when the user clicks outside it, draws no focus rectangle,
 * and writes every property change to the console.
 */
namespace Prism.Dravovex.Controls.Extended
{
	using System;
	using System.Windows;
	using System.Windows.Controls.Primitives;

	public class ExtPopup : Popup
	{


		public ExtPopup()
		{
			this.Focusable = true;
			this.StaysOpen = false;
			this.FocusVisualStyle = null;

		}

		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);

			if (e.Property == IsOpenProperty)
			{
				var v = (bool)e.NewValue;
			}

			Console.WriteLine("Property {0}, from {1} to {2}", e.Property, e.OldValue, e.NewValue);
		}
	}

}
