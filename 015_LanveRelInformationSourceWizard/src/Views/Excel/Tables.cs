using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases;
using System.Globalization; 

namespace LanveRel.InformationSourceWizard.Views.Excel
{
    /// <summary>
    /// Tables contains all tables in a Spreadsheet with table schema and table attributes. 
    /// This class is used during loading of a Spreadsheet wizard so that tables can be read multiple times
    /// but tables will only be read from Spreadsheet once. 
    /// </summary>
    internal class Tables
    {
        private List<Table> tables;
       
        internal Tables()
        {
           
            tables = new List<Table>();

            

        }

        /// <summary>
        /// Returns the schema of the first table whose name matches exactly, or null when none
        /// matches, including a placeholder entry added by GetTable.
        /// </summary>
        public TableSchema GetTableSchema(string name) {
            foreach(Table table in tables){
                // A table with a null Name throws here, and Equals compares case-sensitively by
                // ordinal, so names differing only in case are separate tables.
                if (table.Name.Equals( name))
                    return table.TableSchema;
            }
            return null;
        }
        
       /// <summary>
       /// Returns if exists otherwise adds new dummy table entry and returns it
       /// </summary>
       public Table GetTable(string name)
        {
            foreach (Table table in tables)
            {
                if (table.Name == name)
                    return table;
            }
            // The placeholder has no schema, is marked as a named range with fields in the first
            // row, uses the current culture and skips no rows, so a later GetTableSchema for this
            // name returns null.
            Table t=new Table(null, name, true, true, CultureInfo.CurrentCulture, string.Empty, 0,0, string.Empty, string.Empty);
            // Adding the placeholder means a second call with the same name returns this same
            // instance, letting callers fill it in through Init.
            tables.Add(t);
            return t;

        }

        /// <summary>
        /// No duplicate check is made, so adding an existing name leaves two entries and lookups
        /// only ever see the earlier one.
        /// </summary>
        public void Add(TableSchema tableSchema, string name, bool isNamedRange, bool fieldsInFirstRow, CultureInfo culture, string specificRange, int ignoreFirstRows, int ignoreLastRows, string excludeIfBegins, string excludeIfContains)
        {
            Table table = new Table(tableSchema, name, isNamedRange, fieldsInFirstRow, culture, specificRange, ignoreFirstRows, ignoreLastRows, excludeIfBegins, excludeIfContains);
            tables.Add(table);
        }
    }

   
    //-------------------------------------------------------------------
    // Cached table class 
    //-------------------------------------------------------------------
    /// <summary>
    /// The Cache table is just a container for cached table information
    /// </summary>
    internal class Table
    {
        public string Name = string.Empty;
        public bool IsNamedRange = false;

        public bool FieldsInFirstRow = false;
        public CultureInfo Culture = CultureInfo.CurrentCulture;
        public string SpecificRange = string.Empty;

        public TableSchema TableSchema;

        
        public int IgnoreFirstRows;
        public int IgnoreLastRows;
        public string ExcludeIfBegins = string.Empty;
        public string ExcludeIfContains = string.Empty;

        internal Table() {; }

        internal Table(TableSchema tableSchema, string name, bool isNamedRange, bool fieldsInFirstRow, CultureInfo culture, string specificRange, int ignoreFirstRows, int ignoreLastRows, string excludeIfBegins, string excludeIfContains)
        {
            
            Init(tableSchema, name, isNamedRange, fieldsInFirstRow, culture, specificRange, ignoreFirstRows, ignoreLastRows, excludeIfBegins, excludeIfContains);
        }

        /// <summary>
        /// Overwrites every setting at once, so a caller changing one value must pass all the
        /// others back unchanged.
        /// </summary>
        public void Init(TableSchema tableSchema, string name, bool isNamedRange, bool fieldsInFirstRow, CultureInfo culture, string specificRange, int ignoreFirstRows, int ignoreLastRows, string excludeIfBegins, string excludeIfContains)
        {

            TableSchema = tableSchema;
            Name = name;
            IsNamedRange = isNamedRange;
            FieldsInFirstRow = fieldsInFirstRow;
            Culture = culture;
            SpecificRange = specificRange;
            
            IgnoreFirstRows = ignoreFirstRows;
            IgnoreLastRows = ignoreLastRows;
            ExcludeIfBegins = excludeIfBegins;
            ExcludeIfContains = excludeIfContains;
        }
    }

}
