/*
 * Gives a table preview a query whose result schema can be read. Normalize turns the query text
 * into its preprocessed form, using a name converter built from the cloud version. Parse returns
 * the schema only, without fetching rows, and tags each column with the original name recorded in
 * the query's result mapping.
 */
using System;
using System.Data;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using NQuery;
using NQuery.Abacus;

namespace LanveRel.Abacus.UI.TableEditor.Execute.ViewModel
{
    public class vmExecuteTablePreview : vmExecuteBase
    {
        #region Constructors

        /// <summary>
        /// The table is kept as AbacusTable, and the cloud is both passed to the base class and
        /// stored locally for Normalize.
        /// </summary>
        public vmExecuteTablePreview
        (
            Query query,
            AvailableCloud availableCloud,
            Table table
        )
            : base(availableCloud)
        {
            Query = query;
            AvailableCloud = availableCloud;
            AbacusTable = table;
        }

        #endregion

        #region Properties

        public override Query Query {
            get;
            set;
        }

        public AvailableCloud AvailableCloud {
            get;
            set;
        }

        public Table AbacusTable {
            get;
            set;
        }

        #endregion

        #region Functions

        public override object Normalize() {
            BasicPhysicalNameConverter nameConverter = new BasicPhysicalNameConverter(AvailableCloud.Cloud.Version);

            // The same converter fills both converter arguments.
            AbacusContextGenerator generator = new AbacusContextGenerator(Query, nameConverter, nameConverter);
            AbacusMetadata metadata = generator.Generate(Query.Text);
            return metadata.PreProcessedQuery;
        }

        public override object Parse()
        {
            // With no query text, an empty table with no columns is returned and nothing is
            // executed.
            if (string.IsNullOrEmpty(Query.Text)) {
                return new DataTable();
            }

            DataTable resultSchema = Query.ExecuteSchemaDataTable();

            // Mapping entry i tags schema column i, so the two must be in the same order. Names
            // that are blank or start with express after ToLower are left untagged.
            for (int i = 0; i < Query.ResultNameMapping.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(Query.ResultNameMapping[i].OriginalName) &&
                    !Query.ResultNameMapping[i].OriginalName.ToLower().StartsWith("express"))
                {
                    resultSchema.Columns[i].ExtendedProperties.Add("OriginalColumnName", Query.ResultNameMapping[i].OriginalName);
                }
            }

            return resultSchema;
        }

        public override object Execute()
        {
            throw new NotImplementedException();
        }

        public override object Commit()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
