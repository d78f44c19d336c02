/*
 * Builds the HTML-style tooltip text that the syntax editor shows for tables, table references,
 * columns, properties, keywords, aggregates, constants and lists of functions. Most builders
 * append to a StringBuilder in the same order: a name header span, a bold "Description:" label,
 * then more labeled lines. GetTableDescription first looks the table up in the shared
 * AvailableTables by its lowered name, and the table-reference builder embeds that result. Data
 * type names are shown through GetDatatypeDisplay. The only state is the pair of lookups passed to
 * the constructor, and nothing here changes them afterward.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LanveRel.Abacus.UI.TableEditor.Syntax.Model;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using NQuery.Runtime;
using NQuery;
using System.Text;

namespace LanveRel.Abacus.UI.TableEditor.Syntax.View.Actipro
{
   public class MemberDisplay
   {
      /// <summary>
      /// Read by GetTableDescription, so it must be non-null before any table or table-reference
      /// tooltip is built.
      /// </summary>
      AvailableTables _availableTables;
      AvailableFunctions _availableFunctions;

      public MemberDisplay( AvailableTables availableTables, AvailableFunctions availableFunctions )
      {
         _availableTables = availableTables;
         _availableFunctions = availableFunctions;
      }

      /// <summary>
      /// Matches case-insensitively, but unmatched names come back exactly as given. For example,
      /// "INT32" becomes "int" and "String" stays "String". A null typeName throws at ToLower.
      /// </summary>
      public string GetDatatypeDisplay( string typeName )
      {
         switch( typeName.ToLower() )
         {
            case "int16" :
               return "small int";
            case "int32" :
               return "int";
            case "int64" :
               return "big int";
         }

         return typeName;
      }

      public string GetTableDescription( TableBinding table )
      {
         var name = table.Name;
         AvailableTable availableTable = null;
         // The key is lowercased, so "Orders" finds an entry stored as "orders". An entry only
         // matches if its key is also stored in lowercase.
         if( _availableTables.NameToTablesMapper_LoweredNames.TryGetValue( name.ToLower(), out availableTable ) )
            return availableTable.DisplayAs( Model.AvailableDisplay.ToolTipForm );

         //if we haven't found the table (admittedly a weird practice = we should always have found it)
         //just return that table's name
         var sb = new StringBuilder();

         // Fallback path: it uses the same header-plus-description layout as the other builders,
         // with a generic branded description instead of the table's own tooltip.
         sb.Append( "<span style=\"color: #2F4F4F\">" );
         sb.Append( name );
         sb.Append( "</span><br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Description:\t</span>  " );
         // The format string and the brand resource are passed together to
         // BrandStringFormatter.Convert, which produces the description text. The same pattern
         // appears in the reference and column builders.
         sb.Append( BrandStringFormatter.Convert( new[] { "{0} Table", Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia } ) );

         return sb.ToString();
      }

      public string GetTableReferenceDescription( TableRefBinding tableRef )
      {
         var sb = new StringBuilder();

         sb.Append( "<span style=\"color: #2F4F4F\">" );
         sb.Append( tableRef.Name );
         sb.Append( "</span><br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Description:\t</span>  " );
         sb.Append( BrandStringFormatter.Convert( new[] { "Reference to {0} Table", Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia } ) );

         sb.Append( "<br/><br/>" );
         sb.Append( "<span style=\"color: #008000\">" );
         sb.Append( "Table Origin:" );
         sb.Append( "</span><br/>" );
         // Nests the full tooltip of the underlying table under "Table Origin:". That tooltip is
         // either the AvailableTable tooltip or the fallback above, so the reference's own header
         // appears first and the table's header follows it.
         sb.Append( GetTableDescription( tableRef.TableBinding ) );

         return sb.ToString();
      }

      public string GetColumnReferenceDescription( ColumnRefBinding columnRef )
      {
         var sb = new StringBuilder();

         sb.Append( "<span style=\"color: #2F4F4F\">" );
         sb.Append( columnRef.GetFullName() );
         sb.Append( "</span><br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Description:\t</span>  " );
         sb.Append( BrandStringFormatter.Convert(new[] { "{0} Table Field", Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia }) );
         sb.Append( "<br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Type:\t</span>  " );
         // The column's type passes through the friendly mapping, so an Int64 column shows "big
         // int".
         sb.Append( GetDatatypeDisplay( columnRef.ColumnBinding.DataType.Name ) );
         sb.Append( "<br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Table:\t</span>  " );
         // Shows the name of the underlying table binding, not the reference's name, so a column
         // reached through a reference still names its origin table.
         sb.Append( columnRef.TableRefBinding.TableBinding.Name );

         return sb.ToString();
      }

      public string GetPropertyDescription( PropertyBinding property )
      {
         var sb = new StringBuilder();

         sb.Append( "<span style=\"color: #2F4F4F\">" );
         sb.Append( property.GetFullName() );
         sb.Append( "</span><br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Description:\t</span>  " );
         sb.Append( "Language Property" );
         sb.Append( "<br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Type:\t</span>  " );
         // The property's type goes through the same mapping, for example Int16 is shown as "small
         // int".
         sb.Append( GetDatatypeDisplay( property.DataType.Name ) );

         return sb.ToString();
      }

      public string GetKeywordDescription( string keyword )
      {
         var sb = new StringBuilder();

         sb.Append( "<span style=\"color: #2F4F4F\">" );
         sb.Append( keyword );
         sb.Append( "</span><br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Description:\t</span>  " );
         sb.Append( "Language Reserved Keyword" );

         return sb.ToString();
      }

      public string GetAggregationDescription( AggregateBinding aggregation )
      {
         var sb = new StringBuilder();

         sb.Append( "<span style=\"color: #2F4F4F\">" );
         sb.Append( aggregation.GetFullName() );
         sb.Append( "</span><br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Description:\t</span>  " );
         sb.Append( "Aggregation Function" );

         return sb.ToString();
      }

      public string GetFunctionDescription( FunctionBinding function )
      {
         return string.Empty;
      }

      public string GetFunctionsDescription( List<AvailableFunction> functions )
      {
         // With one function, its member display is returned on its own. With several, a count
         // header comes first, for example 3 gives "3 Options:", and each entry follows after two
         // line breaks. An empty list gives an empty string.
         switch( functions.Count )
         {
            case 0:
               return string.Empty;
            case 1:
               return functions[ 0 ].DisplayAs( AvailableDisplay.IntelliMember, -1 );
            default:
               var sb = new StringBuilder();
               sb.Append( string.Format( "<span style=\"text-decoration: underline; color: #009900\">{0} Options:</span>", functions.Count ) );
               foreach( var function in functions )
               {
                  sb.Append( "<br/><br/>" );
                  sb.Append( function.DisplayAs( AvailableDisplay.IntelliMember, -1 ) );
               }

               return sb.ToString();
         }
      }

      public string GetMethodDescription( MethodBinding method )
      {
         throw new System.NotImplementedException( "No methods description support.");
      }

      public string GetParameterDescription( ParameterBinding parameter )
      {
         return string.Empty;
      }

      public string GetConstantDescription( ConstantBinding constant )
      {
         var sb = new StringBuilder();

         sb.Append( "<span style=\"color: #2F4F4F\">" );
         sb.Append( constant.GetFullName() );
         sb.Append( "</span><br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Description:\t</span>  " );
         sb.Append( "Constant Value" );
         sb.Append( "<br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Type:\t</span>  " );
         sb.Append( GetDatatypeDisplay( constant.DataType.Name ) );
         sb.Append( "<br/>" );

         sb.Append( "<span style=\"font-weight: bold\">Value:\t</span>  " );
         // ToString is called directly on the value, so the constant must carry a non-null Value
         // or this line throws.
         sb.Append( ( constant.Value ).ToString() );

         return sb.ToString();
      }

      public string GetRelationDescription( TableRefBinding parentTableRef, TableRefBinding childTableRef, TableRelation tableRelation )
      {
         return string.Empty;
      }
   }
}
