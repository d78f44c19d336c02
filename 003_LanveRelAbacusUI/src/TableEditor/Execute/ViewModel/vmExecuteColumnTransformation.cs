/*
 * Wraps a query that computes one column of a column transformation and turns it into a checked
 * result schema. Normalize builds a name converter from the cloud's version and uses it in an
 * AbacusContextGenerator to return the preprocessed form of the query text. Parse and ParseFully
 * both ask the query for its schema only, without fetching rows. They check that the column the
 * transformation targets can hold the result type, then tag each result column with its original
 * name from the query's result mapping. Parse also insists on exactly one result column, while
 * ParseFully allows several.
 */
using System;
using System.Linq;
using System.Data;

using NQuery;
using NQuery.Abacus;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;

namespace LanveRel.Abacus.UI.TableEditor.Execute.ViewModel
{
    public class vmExecuteColumnTransformation : vmExecuteBase
    {
        #region Constructors

        /// <summary>
        /// The cloud goes both to the base class and into the local AvailableCloud property, which
        /// Normalize reads for the cloud version.
        /// </summary>
        public vmExecuteColumnTransformation
        (
            Query query,
            AvailableCloud availableCloud,
            Table table,
            ColumnTransformation transformation
        )
            : base(availableCloud)
        {
            Query = query;
            AvailableCloud = availableCloud;
            Table = table;
            Transformation = transformation;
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

        public Table Table {
            get;
            set;
        }

        public ColumnTransformation Transformation {
            get;
            set;
        }

        #endregion

        #region Functions

        public override object Normalize() {
            // One converter instance fills both converter arguments of the generator.
            BasicPhysicalNameConverter nameConverter = new BasicPhysicalNameConverter(AvailableCloud.Cloud.Version);

            AbacusContextGenerator generator = new AbacusContextGenerator(Query, nameConverter, nameConverter);
            AbacusMetadata metadata = generator.Generate(Query.Text);
            return metadata.PreProcessedQuery;
        }

        public override object Parse()
        {
            // Empty or null query text gives an empty DataTable with no columns, and the query is
            // never executed.
            if (string.IsNullOrEmpty(Query.Text)) {
                return new DataTable();
            }

            DataTable resultSchema = Query.ExecuteSchemaDataTable();
            //Check if we got any recently so as not to have null pointers...
            if (resultSchema == null) {
                // A null schema is passed on as null, so callers must tell null apart from an
                // empty table.
                return null;
            }

            //Type checked before - so we don't get any cast errors
            if (!string.IsNullOrEmpty(Transformation.Expression) && !Transformation.Expression.Equals("Null", StringComparison.OrdinalIgnoreCase) && //for the in-cube scenario (phony  calc column)
                !Prism.Libraries.QuestionComposition.Databases.TableSchemaDifferencesHandler.IsEqualOrCastable(resultSchema.Columns[Transformation.Column.Name].DataType, Transformation.Column.ClrType))
            {
                // The type check is skipped when the expression is empty or is the word Null in
                // any letter case. Otherwise the result column with the transformation column's
                // name must be equal or castable to that column's ClrType, and the exception
                // reports both types. Because this check runs before the column count check, a
                // multi-column result with a mismatched named column reports the type error first.
                throw new Exceptions.TableEditorExceptions.IncompatibleResultingTypesException(Transformation.Column.DataType.ToString(), FormattingHelpers.FormatType(resultSchema.Columns[Transformation.Column.Name].DataType));
            }

            if (resultSchema.Columns.Count > 1)
            {
                // For example, a query that returns 3 columns throws with an expected count of 1
                // and an actual count of 3.
                throw new Exceptions.TableEditorExceptions.TooManyFieldsInResultException(1, resultSchema.Columns.Count);
            }
            // Mapping entry i is applied to schema column i, so the mapping order must match the
            // schema's column order. An entry whose name starts with express (compared after
            // ToLower) is not tagged, so Expression1 is skipped while Price is stored.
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

        /// <summary>
        /// Does the same work as Parse, including the null and type checks, but has no limit on the
        /// number of result columns.
        /// </summary>
        public object ParseFully()
        {
            if (string.IsNullOrEmpty(Query.Text)) {
                return new DataTable();
            }

            DataTable resultSchema = Query.ExecuteSchemaDataTable();
            //Check if we got any recently so as not to have null pointers...
            if (resultSchema == null) {
                return null;
            }

            //Type checked before - so we don't get any cast errors
            if (!string.IsNullOrEmpty(Transformation.Expression) && !Transformation.Expression.Equals("Null", StringComparison.OrdinalIgnoreCase) && //for the in-cube scenario (phony  calc column)
                !Prism.Libraries.QuestionComposition.Databases.TableSchemaDifferencesHandler.IsEqualOrCastable(resultSchema.Columns[Transformation.Column.Name].DataType, Transformation.Column.ClrType))
            {
                throw new Exceptions.TableEditorExceptions.IncompatibleResultingTypesException(Transformation.Column.DataType.ToString(), FormattingHelpers.FormatType(resultSchema.Columns[Transformation.Column.Name].DataType));
            }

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
