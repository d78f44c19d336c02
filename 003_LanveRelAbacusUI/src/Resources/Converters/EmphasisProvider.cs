/*
 * Declares an empty class whose only member is a parameterless constructor; it holds no state.
 */
using System.Windows;
using LanveRel.Abacus.UI.Diagram.Controls;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Windows;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class EmphasisProvider
	{
		#region Constructors

		public EmphasisProvider()
		{
		}

		#endregion Constructors
	}
}
