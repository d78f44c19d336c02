/*
 * Prepares the query of a table transformation for the editor. Normalize runs the query text
 * through an AbacusContextGenerator with a name converter built from the cloud version and returns
 * the preprocessed query. Parse asks for the result schema without fetching rows, and copies each
 * meaningful original column name from the query's result mapping into that column's extended
 * properties.
 */
using System;
using System.Data;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using NQuery;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using NQuery.Abacus;

namespace LanveRel.Abacus.UI.TableEditor.Execute.ViewModel
{
    public class vmExecuteTableTransformation : vmExecuteBase
    {
        #region Constructors

        /// <summary>
        /// The cloud is passed to the base class and also stored in AvailableCloud, which Normalize
        /// needs for the version.
        /// </summary>
        public vmExecuteTableTransformation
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

            AbacusContextGenerator generator = new AbacusContextGenerator(Query, nameConverter, nameConverter);
            AbacusMetadata metadata = generator.Generate(Query.Text);
            return metadata.PreProcessedQuery;
        }

        public override object Parse()
        {
            // Empty or null text gives an empty DataTable, and the query is not run.
            if (string.IsNullOrEmpty(Query.Text)) {
                return new DataTable();
            }

            DataTable resultSchema = Query.ExecuteSchemaDataTable();

            // Mapping position i tags schema column i. A name starting with express in any case,
            // such as EXPRESSION2, is not stored, while a name like Amount is.
            for (int i = 0; i < Query.ResultNameMapping.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(Query.ResultNameMapping[i].OriginalName) &&
                    !Query.ResultNameMapping[i].OriginalName.StartsWith("express", StringComparison.OrdinalIgnoreCase))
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
