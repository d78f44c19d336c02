/*
 * Supplies parts of a value mask editor: a tree of format categories and a list of currency
 * symbols. The constructor fills masksTable with one mask per MaskCategory from ValueMaskFactory,
 * keyed by category. GenerateCategoriesControl builds and configures a CustomTree and fills it
 * through LoadCategories. GetCurrencySymbols builds its list from the specific cultures the
 * runtime reports.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Globalization;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.ValueMasks;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.CustomControls.CustomTree;

namespace LanveRel.InformationSharing.Dialogs
{
	public class ValueMaskEditorHelper
	{
		protected System.Collections.Hashtable masksTable;

		public ValueMaskEditorHelper()
		{
			// Each key is a distinct MaskCategory; Hashtable.Add throws if a key is added twice.
			masksTable = new Hashtable();
			masksTable.Add( MaskCategory.General,	ValueMaskFactory.GetMask( MaskCategory.General, true ) );
			masksTable.Add( MaskCategory.Numeric,	ValueMaskFactory.GetMask( MaskCategory.Numeric, true ) );
			masksTable.Add( MaskCategory.Currency,	ValueMaskFactory.GetMask( MaskCategory.Currency, true ) );
			masksTable.Add( MaskCategory.Accounting,	ValueMaskFactory.GetMask( MaskCategory.Accounting, true ) );
			masksTable.Add( MaskCategory.DateTime,	ValueMaskFactory.GetMask( MaskCategory.DateTime, true ) );
		}

	
		public CustomTree GenerateCategoriesControl()
		{
			// The tree is configured, filled by LoadCategories, given its border colour and handed
			// to the caller to host.
			CustomTree tree = new CustomTree();

			tree.AllowDragOut = false;
			tree.SelectionType = CustomTreeSelectionTypes.FullRowSelect;

			LoadCategories( tree );
		
			tree.BorderColor = CColors.XPControlBorderColor;

			return tree;
		}

		// Returns a dinamic ArrayList of all currency symbols
		public ArrayList GetCurrencySymbols()
		{
			// Specific cultures are bound to a region, so each one has a currency symbol to read.
			CultureInfo[] cultures = System.Globalization.CultureInfo.GetCultures( System.Globalization.CultureTypes.SpecificCultures );
			// The capacity is only a starting size; the ArrayList grows to hold the three fixed
			// entries as well.
			ArrayList symbolsList = new ArrayList( cultures.Length );
			
			// Each entry is a two-string array of symbol then English culture name; the fixed
			// entries have a null name.
			symbolsList.Add( new string[]{ "None", null } );
			symbolsList.Add( new string[]{"$", null} );
			symbolsList.Add( new string[]{"€", null} );

			// Every culture follows the fixed entries; with 50 cultures the list holds
			// 3 + 50 = 53 entries. Cultures 0 to 2 come last, so the SymbolIndex that saved masks
			// hold keeps pointing at the same culture.
			for ( int n = 0; n < cultures.Length ; ++n )
			{
				// With no cultures the loop body never runs, so the modulo by zero is never
				// evaluated.
				int i = ( n + 3 ) % cultures.Length;
				symbolsList.Add( new string[]{ cultures[i].NumberFormat.CurrencySymbol.ToString(), cultures[i].EnglishName.ToString() } );
			}
			
			return symbolsList;
		}

		#region inits

		/// <summary>
		/// Adds four top-level nodes in the order General, Number, Currency, Accounting, each drawn
		/// through a ListSmallIconImplementation.
		/// </summary>
		public void LoadCategories( CustomTree tree )
		{
			CustomTreeNode node = null;
		
			// General Category Node
			MaskCategory thisCategory = MaskCategory.General;
			object masks = masksTable[thisCategory];
		
			node = new CustomTreeNode( "General" );
			node.Implementation = new ListSmallIconImplementation();
			tree.Nodes.Add( node );


			// Number Category Node
			thisCategory = MaskCategory.Numeric;
			masks = masksTable[thisCategory];
		
			node = new CustomTreeNode( "Number" );
			node.Implementation = new ListSmallIconImplementation();
			tree.Nodes.Add( node );


			// Currency Category Node
			thisCategory = MaskCategory.Currency;
			masks = masksTable[thisCategory];
		
			node = new CustomTreeNode( "Currency" );
			node.Implementation = new ListSmallIconImplementation();
			tree.Nodes.Add( node );


			// Accounting Category Node
			thisCategory = MaskCategory.Accounting;
			masks = masksTable[thisCategory];
		
			node = new CustomTreeNode( "Accounting" );
			node.Implementation = new ListSmallIconImplementation();
			tree.Nodes.Add( node );

		}

		#endregion
	}

}
