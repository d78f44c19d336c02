/*
 * Exposes two styles from this resource dictionary through one static instance, so that code can
 * fetch them by property instead of by key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace LanveRel.InformationSharing.Views.DatasourceReplacement
{
	public partial class ResourceSet
	{
	    public ResourceSet()
		{
			this.InitializeComponent();
		}

	    private static readonly ResourceSet Instance = new ResourceSet();

        /// <summary>
        /// A key missing from the dictionary yields null rather than an exception.
        /// </summary>
        public static Style CompatibilityViewStyle { get{ return (Style)Instance["compViewStyle"];}}
        public static Style NoMatchTooltipStyle { get{ return (Style)Instance["missingDimensionsTooltipStyle"];}}
	}
}
