/*
 * Bindable collection of tables found by name ignoring case; the indexer returns the first match
 * or null, and both membership checks rely on that null.
 */
using System.Linq;
using Prism.Runtime.Base.ObjectModel;
using System;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
	public class Tables :
		BindableCollection<Table>
	{
         public bool IsEmpty { get { return Count == 0; } }

         /// <summary>
         /// True only when a table other than the given one holds the name; an unused name gives
         /// false.
         /// </summary>
         public bool ContainsNot(string name, Table table)
         {
             Table t = this[name];

             if (t == null) return false;
             return table != t;
         }

         public bool Contains(string name) {
             return this[name] != null;
         }

         public Table this[string name]
         {
             get
             {
                 return this.FirstOrDefault((table) => table.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
             }
         }
	}
}
