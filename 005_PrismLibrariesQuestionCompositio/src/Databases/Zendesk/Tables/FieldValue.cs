/*
 * Maps a field's integer codes to display names: Values holds the code and name pairs, and
 * ValuesDics builds a lookup from them on its first call, then returns that same cached
 * dictionary; when a code repeats, the first name is kept.
 */
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Zendesk.Tables
{
   public class FieldValue
    {
        public string Name { get; set; }

        public string FieldName { get; set; }

        public List<value> Values { get; set; }
        private Dictionary<int, string> valuesDics = new Dictionary<int, string>();
        public Dictionary<int, string> ValuesDics()
        {
            if (valuesDics.Keys.Count == 0)
            foreach (var item in Values)
            {
                if (!valuesDics.ContainsKey(item.val))
                {
                    valuesDics.Add(item.val, item.name);
                }

            }
            return valuesDics;
        }
    }

   public class value
    {
        public string name{get;set;}
        public int val { get; set; }
    }
}
