namespace Prism.Libraries.QuestionComposition.Databases.Zendesk.Tables
{
   /// <summary>
   /// A join between two help-desk tables, read from the table definitions XML: the source
   /// table's column refers to the target table's column.
   /// </summary>
   public class RelationShip
    {
        public string SourceTable { get; set; }

        public string SourceColumn { get; set; }

        public string TargetTable { get; set; }

        public string TargetColumn { get; set; }
    }
}
