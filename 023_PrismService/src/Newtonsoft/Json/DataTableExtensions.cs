/*
 * Extension methods that turn a DataTable into compact JSON or into an XLSX workbook. The JSON
 * methods write unindented output and wrap each serialize call in System.Culture.RunInvariant.
 * ToLightJson uses the local light settings, while every ToJson overload uses the shared
 * JsonExtensions.WriteOnlySettings. WriteExcel copies column captions and cell captions into the
 * first worksheet of a new workbook, skipping high-level columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Newtonsoft.Json.Linq;
using Prism.Service.Widgets.Data;
using SpreadsheetGear;

namespace Newtonsoft.Json
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// Settings for ToLightJson. They use the invariant culture and keep default and null
        /// values. They make missing members and reference loops errors. The converter list ends
        /// with the light DataTable converter, so a table written with these settings goes through
        /// that converter.
        /// </summary>
        private static readonly JsonSerializerSettings Settings_Light = new JsonSerializerSettings
        {
            Culture = System.Culture.Invariant,
            DefaultValueHandling = DefaultValueHandling.Include,
            MissingMemberHandling = MissingMemberHandling.Error,
            NullValueHandling = NullValueHandling.Include,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Error,
            Converters = new List<JsonConverter>
                    {
                        Prism.Runtime.Base.Serialization.DArrayJsonConverter.Instance,
                        Prism.Runtime.Base.Serialization.DObjectJsonConverter.Instance,
                        Prism.Runtime.Base.Serialization.DynamicObjectJsonConverter.Instance,
                        Prism.Runtime.Base.Serialization.DynamicArrayJsonConverter.Instance,
                        Prism.Runtime.Base.Serialization.GdiColorJsonConverter.Instance,
                        Prism.Runtime.Base.Serialization.WpfColorJsonConverter.Instance,
                        Prism.Service.Serialization.DataTableConverter.Instance_light                    
                    }
        };

        public static void ToLightJson(this DataTable dtable, TextWriter twriter)
        {
            // The writer wraps the caller's TextWriter and does not dispose it here, so the caller
            // keeps ownership of twriter.
            var writer = new JsonTextWriter(twriter) { Formatting = Formatting.None };
            System.Culture.RunInvariant(() => JsonSerializer.Create(Settings_Light).Serialize(writer, dtable));
        }

        public static void ToJson(this DataTable dtable, Stream stream)
        {
            // Disposing the StreamWriter also closes the caller's stream, so the stream cannot be
            // used after this method returns.
            using (var swriter = new StreamWriter(stream))
            {
                var jwriter = new JsonTextWriter(swriter) { Formatting = Formatting.None };
                System.Culture.RunInvariant(() => JsonSerializer.Create(JsonExtensions.WriteOnlySettings).Serialize(jwriter, dtable));
            }
        }
        public static string ToJson(this DataTable dtable)
        {
            string result = null;
            // RunInvariant takes an action rather than returning a value, so the JSON string is
            // captured into the local result.
            System.Culture.RunInvariant(() => result = JsonConvert.SerializeObject(dtable, Formatting.None, JsonExtensions.WriteOnlySettings));
            return result;
        }

        public static void ToJson(this DataTable dtable, TextWriter twriter)
        {
            var writer = new JsonTextWriter(twriter) { Formatting = Formatting.None };
            System.Culture.RunInvariant(() => JsonSerializer.Create(JsonExtensions.WriteOnlySettings).Serialize(writer, dtable));
        }

        #region WriteExcel

        public static void WriteExcel(this DataTable table, Stream stream)
        {

            var workbook = Factory.GetWorkbook();
            var sheet1 = workbook.Worksheets[0];
            var name = table.TableName.RemoveAll("'", "[", "]", "*", "/", ":", "?", @"\")
            ; // Clean illegal character

            // For example, a cleaned name of 40 characters keeps only its first 31.
            if (name.Length > 31) name = name.Substring(0, 31); // SpreadSheetGear does not allow names over 31 characters.

            sheet1.Name = name;
            // The sheet range is indexed [row, column] from zero. Row 0 holds the captions, and
            // table row i goes to sheet row i + 1.
            var ws = sheet1.Range;

            int rows = table.Rows.Count;
            int cols = table.Columns.Count;
            // A high-level column is skipped without shifting later columns, so sheet column j
            // always matches table column j and a skipped column stays blank.
            bool[] isHighLevel = new bool[cols];

            for (int j = 0; j < cols; j++)
            {
                // The flag is stored during the header pass so the data loop can reuse it instead
                // of asking each column again.
                if (!(isHighLevel[j] = table.Columns[j].GetIsHighLevel()))
                {
                    ws[0, j].Value = table.Columns[j].Caption;
                }
            }

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    if (!isHighLevel[j])
                    {
                        // Each cell in a written column is expected to hold a DataTableValue, and
                        // the sheet receives its Caption.
                        ws[i + 1, j].Value = (table.Rows[i][j] as DataTableValue).Caption;
                    }
                }
            }

            // The workbook is saved as XLSX into the caller's stream and then closed. The stream
            // itself is left open.
            workbook.SaveToStream(stream, FileFormat.XLSX);
            workbook.Close();
        }

        #endregion
    }
}
