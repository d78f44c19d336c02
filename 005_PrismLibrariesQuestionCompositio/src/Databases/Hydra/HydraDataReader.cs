using System;
using System.Collections.Generic;
using System.Data;
using HydraWrapper;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra
{
    /// <summary>
    /// Reader returned by HydraCommand.ExecuteReader: the rows of a query the native wrapper ran,
    /// read through the wrapper into memory (values as the wrapper gives them), then closed.
    /// </summary>
    public class HydraDataReader : GenericDataReader
    {
        public HydraDataReader(IntPtr query, HydraWrap wrap)
            : base(Load(query, wrap))
        {
        }

        private static IDataReader Load(IntPtr query, HydraWrap wrap)
        {
            var table = new System.Data.DataTable();
            try
            {
                foreach (string name in wrap.getColumnNames(query))
                {
                    table.Columns.Add(name, typeof(object));
                }
                var values = new List<object>();
                while (wrap.fetchRow(query, values))
                {
                    table.Rows.Add(values.ToArray());
                    values.Clear();
                }
            }
            finally
            {
                wrap.closeQuery(query);
            }
            return table.CreateDataReader();
        }
    }
}
