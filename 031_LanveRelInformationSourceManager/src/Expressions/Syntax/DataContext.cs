/*
 * Adapts NQuery's DataContext for this program, passing fixed flag values to the base constructor
 * and always reporting IsUalContext as true.
 */
using System.Windows;
using NQuery;
using NQuery.Abacus;

namespace LanveRel.InformationSourceManager.Expressions.Syntax
{
	class DataContext : NQuery.DataContext
	{
		#region Constructors

		public DataContext(MetadataContext metadataContext, AbacusMetadata abacusMDD)
			: base(metadataContext, abacusMDD, false, false, true, true, true)
		{
		}

		#endregion // Constructors
		
		public override bool IsUalContext
		{
			get
			{
				return true;
			}
		}
	}
}
