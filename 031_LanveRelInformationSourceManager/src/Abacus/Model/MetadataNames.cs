using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

using Prism.Libraries.QuestionComposition;
using LanveRel.InformationSourceManager.Dimensions;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public static class MetadataNames
    {
        #region MetadataLimitConstants

        /// <summary>
        /// The maximum length of <see cref="Table.PhysicalName"/>.
        /// </summary>
        public const int MaxTablePhysicalNameLength = 256;

        #endregion MetadataLimitConstants

        #region NameChecking

        #region SetDefaultName

        /// <summary>
        /// Sets the cloud name from the connection of its first table: the database, file name,
        /// schema or table, whichever applies first.
        /// </summary>
        public static void SetDefaultName(Cloud c)
        {
            // With no tables, the existing name is left unchanged. Otherwise only the first table
            // decides the name.
            if (c == null || c.Tables.IsEmpty)
            {
                return;
            }
            if (c.Tables[0].ConnectionProperties is IDatabaseConnectionProperties)
            {
                c.Name = ((IDatabaseConnectionProperties)c.Tables[0].ConnectionProperties).Database;
            }
            else if (c.Tables[0].ConnectionProperties is IFileConnectionProperties)
            {
                // A file source gives its file name without folder or extension.
                c.Name = System.IO.Path.GetFileNameWithoutExtension(((IFileConnectionProperties)c.Tables[0].ConnectionProperties).Path);
            }
            else if (c.Tables[0].ConnectionProperties is ISchemaConnectionProperties)
            {
                c.Name = ((ISchemaConnectionProperties)c.Tables[0].ConnectionProperties).Schema;
            }
            else if (c.Tables[0].ConnectionProperties is ITableConnectionProperties)
            {
                // If the first table has none of these connection kinds, the name is left
                // unchanged.
                c.Name = ((ITableConnectionProperties)c.Tables[0].ConnectionProperties).Table;
            }
        } 
        #endregion SetDefaultName

        /// <summary>
        /// Checks whether a proposed name for a piece of <see cref="Cloud"/> metadata is free for use (unique).
        /// </summary>
        /// <param name="cloud">
        /// The <see cref="Cloud"/> within which the metadata exists.
        /// </param>
        /// <param name="name">
        /// The proposed name.
        /// </param>
        /// <returns>
        /// Whether the proposed name is free for use.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="cloud"/> is <see langword="null"/>.
        /// </exception>
        public static bool IsValidCloudMetadataName(Cloud cloud, string name)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            // The measure dimension name is reserved and is never reported as free, even when no
            // metadata uses it.
            if (name == Dimensions_Resources.MEASURE_DIMENSION_NAME)
            {
                return false;
            }
            return !cloud.HasCloudMetadata(name);
        }

        /// <summary>
        /// Checks whether a proposed name for a piece of <see cref="View"/> metadata is free for use (unique).
        /// </summary>
        /// <param name="view">
        /// The <see cref="View"/> within which the metadata exists.
        /// </param>
        /// <param name="name">
        /// The proposed name.
        /// </param>
        /// <returns>
        /// Whether the proposed name is free for use.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="view"/> is <see langword="null"/>.
        /// </exception>
        public static bool IsValidViewMetadataName(View view, string name)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            // The measure dimension name is reserved and is never reported as free, even when no
            // view metadata uses it.
            if (name == Dimensions_Resources.MEASURE_DIMENSION_NAME)
            {
                return false;
            }
            return view.GetViewMetadata(name) == null;
        }

        /// <summary>
        /// Checks whether a proposed name for a <see cref="Dimension"/> is free for use (unique).
        /// </summary>
        /// <param name="view">
        /// The <see cref="View"/> within which the metadata exists.
        /// </param>
        /// <param name="name">
        /// The proposed name.
        /// </param>
        /// <returns>
        /// Whether the proposed name is free for use.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="view"/> is <see langword="null"/>.
        /// </exception>
        public static bool IsValidDimensionName(View view, string name)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            // The measure dimension name is reserved and is never reported as free.
            if (name == Dimensions_Resources.MEASURE_DIMENSION_NAME)
            {
                return false;
            }
            return view.GetViewMetadata(name) == null;
        }
        #endregion NameChecking

        #region PhysicalNameFormation

        /// <summary>
        /// Generates a unique value that can be used as a <see cref="NamedMetadata.PhysicalName"/>.
        /// </summary>
        /// <returns>
        /// A physical name.
        /// </returns>
        public static string GeneratePhysicalGuid()
        {
            // Each call gives a new GUID, so the results of two calls are not expected to match.
            return StringTools.GetPhysicalName(Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Gets a valid <see cref="NamedMetadata.PhysicalName"/> for a <see cref="Table"/>.
        /// </summary>
        /// <param name="table">
        /// The <see cref="Table"/> for which a <see cref="NamedMetadata.PhysicalName"/> is required.
        /// </param>
        /// <returns>
        /// A physical name.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="table"/> is <see langword="null"/>.
        /// </exception>
        public static string GetValidPhysicalName(Table table)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");

            // The cloud is read before the loop because the loop walks table up to null, and the
            // version is still needed afterwards.
            Cloud cloud = table.Cloud;
            StringBuilder builder = new StringBuilder();

            while (table != null)
            {
                // Each ancestor is put in front of what has been built so far, with no separator.
                // A parent "Sales" with child "Q1" gives "SalesQ1".
                builder.Insert(0, table.Name);
                table = table.Parent;
            }

            // The conversion depends on the cloud version, so the same table names can give
            // different physical names in clouds of different versions.
            string physicalName = StringTools.GetPhysical(cloud.Version, builder.ToString());

            if (physicalName.Length > MaxTablePhysicalNameLength)
            {
                // The own name of the table sits at the end of the joined string, so cutting from
                // the front keeps it and drops ancestor names first. For example, 300 characters
                // are cut to the last 256, dropping the first 44.
                physicalName = physicalName.Substring(physicalName.Length - MaxTablePhysicalNameLength);
            }

            return physicalName;
        }
        #endregion PhysicalNameFormation

        #region MetadataNameFormation

        /// <summary>
        /// Picks the database name or the file path as the qualifier. Any other connection kind
        /// gives an empty qualifier, so a clashing name goes straight to numbering.
        /// </summary>
        public static string GetValidTableName(Cloud cloud, ConnectionProperties cp, string table)
        {
            if (cp is IDatabaseConnectionProperties)
            {
                return GetValidTableName(cloud, ((IDatabaseConnectionProperties)cp).Database, table);
            }
            else if (cp is IFileConnectionProperties)
            {
                return GetValidTableName(cloud, ((IFileConnectionProperties)cp).Path, table);
            }
            return GetValidTableName(cloud, string.Empty, table);
        }

        /// <summary>
        /// Same as the overload taking a cloud, but it checks against a given table set instead of
        /// the cloud metadata.
        /// </summary>
        public static string GetValidTableName(Tables existingTables, ConnectionProperties cp, string table)
        {
            if (cp is IDatabaseConnectionProperties)
            {
                return GetValidTableName(existingTables, ((IDatabaseConnectionProperties)cp).Database, table);
            }
            else if (cp is IFileConnectionProperties)
            {
                return GetValidTableName(existingTables, ((IFileConnectionProperties)cp).Path, table);
            }
            return GetValidTableName(existingTables, string.Empty, table);
        }

        /// <summary>
        /// Tries, in order, the bare name, then "database.table", then a numbered form of whichever
        /// was tried last.
        /// </summary>
        public static string GetValidTableName(Tables existingTables, string database, string table)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(table, "table");

            // Only space characters are trimmed, not tabs or line breaks. A name of spaces only
            // passes the null-or-empty check and becomes empty here.
            table = table.Trim(' ');

            if (!existingTables.Contains(table))
            {
                return table; // No conflicts
            }

            // Now there is a table with the same name (ignoring case)...

            string candidateName = table;

            if (!string.IsNullOrEmpty(database))
            {
                // Try to create a database-qualified name
                Uri databaseUri;
                // A string that cannot form a URI leaves candidateName as the bare table name, so
                // the check below repeats the one already failed and numbering follows.
                if (Uri.TryCreate(database, UriKind.RelativeOrAbsolute, out databaseUri))
                {
                    database = databaseUri.OriginalString;

                    // If database is a file-backed database, use only the filename
                    if (databaseUri.IsAbsoluteUri && databaseUri.IsFile)
                    {
                        // For a file URI only the bare file name is kept. A path ending in
                        // "sales.mdb" gives "sales".
                        database = System.IO.Path.GetFileNameWithoutExtension(databaseUri.LocalPath);
                    }

                    // Strip out database name if same as table name (e.g. Access and Excel file)
                    // Tables will always be the same name with specific databases like Access and Excel so don't bother including the database name
                    if (database == table)
                    {
                        database = null;
                    }

                    if (database != null)
                    {
                        candidateName = database + '.' + table;
                    }
                }

                if (!existingTables.Contains(candidateName))
                {
                    return candidateName; // No conflicts
                }
            }

            // Add a number on the end
            string baseName = candidateName;
            int counter = 1;
            // Counting starts at 1, so the first numbered form is "Orders1". The loop ends because
            // the set of existing names is finite.
            do
            {
                candidateName = String.Intern(baseName + counter.ToString());
                ++counter;
            } while (existingTables.Contains(candidateName));

            return candidateName; // No conflicts
        }

        /// <summary>
        /// Gets a legal <see cref="Table.Name"/> relating to a specific resource (e.g. file, database).
        /// </summary>
        /// <param name="cloud">
        /// The <see cref="Cloud"/> with which this table is associated.
        /// </param>
        /// <param name="database">
        /// The name of the resource from which this <see cref="Table"/> is derived.
        /// </param>
        /// <param name="table">
        /// The non-specific table name.
        /// </param>
        /// <returns>
        /// The <paramref name="table"/> prefixed by the <paramref name="database"/>,
        /// potentially with a number appended to it if this name is already in use.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="table"/> is <see langword="null"/>.
        /// </exception>
        public static string GetValidTableName(Cloud cloud, string database, string table)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(table, "table");

            // Only space characters are trimmed. A name of spaces only passes the null-or-empty
            // check and becomes empty here.
            table = table.Trim(' ');

            if (IsValidCloudMetadataName(cloud, table))
            {
                return table; // No conflicts
            }

            // Now there is a table with the same name (ignoring case)...

            string candidateName = table;

            if (!string.IsNullOrEmpty(database))
            {
                // Try to create a database-qualified name
                Uri databaseUri;
                // A string that cannot form a URI leaves candidateName as the bare table name, so
                // the check below repeats the one already failed and numbering follows.
                if (Uri.TryCreate(database, UriKind.RelativeOrAbsolute, out databaseUri))
                {
                    database = databaseUri.OriginalString;

                    // If database is a file-backed database, use only the filename
                    if (databaseUri.IsAbsoluteUri && databaseUri.IsFile)
                    {
                        // For a file URI only the bare file name is kept. A path ending in
                        // "sales.mdb" gives "sales".
                        database = System.IO.Path.GetFileNameWithoutExtension(databaseUri.LocalPath);
                    }

                    // Strip out database name if same as table name (e.g. Access and Excel file)
                    // Tables will always be the same name with specific databases like Access and Excel so don't bother including the database name
                    if (database == table)
                    {
                        database = null;
                    }

                    if (database != null)
                    {
                        candidateName = database + '.' + table;
                    }
                }

                if (IsValidCloudMetadataName(cloud, candidateName))
                {
                    return candidateName; // No conflicts
                }
            }

            // Add a number on the end
            string baseName = candidateName;
            int counter = 1;
            // Counting starts at 1, so the first numbered form is "Orders1". The loop ends because
            // the cloud holds a finite number of names.
            do
            {
                candidateName = string.Intern(baseName + counter.ToString());
                ++counter;
            } while (!IsValidCloudMetadataName(cloud, candidateName));

            return candidateName; // No conflicts
        }

        /// <summary>
        /// Gets a legal <see cref="Cloud"/> metadata name (e.g. <see cref="Level.Name"/>, <see cref="Level.Name"/>).
        /// </summary>
        /// <param name="cloud">
        /// The <see cref="Cloud"/> for which a name is required.
        /// </param>
        /// <param name="name">
        /// The non-unique metadata name.
        /// </param>
        /// <returns>
        /// The <paramref name="name"/>,
        /// potentially with a number appended to it if this name is already in use.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="cloud"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="name"/> is <see langword="null"/>.
        /// </exception>
        public static string GetValidCloudMetadataName(Cloud cloud, string name)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");

            // Only space characters are trimmed, so the name returned can differ from the name
            // passed in.
            name = name.Trim(' ');

            if (IsValidCloudMetadataName(cloud, name))
            {
                return name; // No conflicts
            }

            string candidateName = name;

            // Add a number on the end
            string baseName = candidateName;
            int counter = 1;
            // Counting starts at 1, so "Level" becomes "Level1", then "Level2", until a free name
            // is found.
            do
            {
                candidateName = string.Intern(baseName + counter.ToString());
                ++counter;
            } while (!IsValidCloudMetadataName(cloud, candidateName));

            return candidateName;
        }

        /// <summary>
        /// Gets a legal <see cref="Column.Name"/> relating to a specific <see cref="Table"/>.
        /// </summary>
        /// <param name="table">
        /// The <see cref="Table"/> with which this column is associated.
        /// </param>
        /// <param name="column">
        /// The non-specific column name.
        /// </param>
        /// <returns>
        /// The <paramref name="column"/>,
        /// potentially with a number appended to it if this name is already in use.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="table"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="column"/> is <see langword="null"/>.
        /// </exception>
        public static string GetValidColumnName(Table table, string column)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");
            PrismNullArgumentException.VerifyNotNullOrEmpty(column, "column");

            // Keys are lower-cased, so names that differ only in case count as clashes. Two
            // existing columns whose names differ only in case make ToDictionary throw.
            Dictionary<string, Column> dic = table.Columns.ToDictionary(c => c.Name.ToLower(), c => c);
            string candidateName = column.Trim(' ');
            // The comparison is made in lower case, but the returned name keeps the casing of the
            // caller.
            if (!dic.ContainsKey(candidateName.ToLower()))
            {
                return candidateName; // No conflicts
            }

            // Add a number on the end
            int counter = 1;
            string baseName = candidateName;
            do
            {
                candidateName = String.Intern(baseName + counter.ToString());
                ++counter;
            } while (dic.ContainsKey(candidateName.ToLower()));

            return candidateName;
        }

        /// <summary>
        /// Gets a legal <see cref="Column.Name"/> relating to a specific <see cref="Table"/>.
        /// </summary>
        /// <param name="existingColumns">
        /// The <see cref="Columns"/> already defined within the <see cref="Table"/>.
        /// </param>
        /// <param name="column">
        /// The non-specific column name.
        /// </param>
        /// <param name="table">
        /// The name of the table that this column is derived from.
        /// </param>
        /// <returns>
        /// The <paramref name="column"/>, possibly prefixed by the <paramref name="table"/>,
        /// or the <paramref name="column"/> with a number appended to it if this name is already in use.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="existingColumns"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="column"/> is <see langword="null"/>.
        /// </exception>
        public static string GetValidColumnName(Columns existingColumns, string column, string table)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(column, "column");
            PrismNullArgumentException.VerifyNotNull(existingColumns, "existingColumns");

            // Only space characters are trimmed before the lookup, so " Amount" and "Amount"
            // clash.
            column = column.Trim(' ');

            if (!existingColumns.Contains(column))
            {
                return column; // No conflicts
            }

            // Now there is a column with the same name...

            string candidateName = column;

            // An empty table name is still used as a prefix here, which gives ".Amount".
            if (table != null)
            {
                candidateName = table + '.' + column;

                if (!existingColumns.Contains(candidateName))
                {
                    return candidateName; // No conflicts
                }
            }

            // Add a number on the end
            string baseName = column;
            int counter = 1;
            do
            {
                candidateName = string.Intern(baseName + counter.ToString());
                ++counter;
            } while (existingColumns.Contains(candidateName));

            return candidateName; // No conflicts
        }

        /// <summary>
        /// Gets a legal <see cref="Dimension.Name"/> relating to a specific <see cref="Column"/>.
        /// </summary>
        /// <param name="view">
        /// The <see cref="View"/> for which a name is being created.
        /// </param>
        /// <param name="table">
        /// The <see cref="Table"/> that is relevant to the new <see cref="Dimension"/>.
        /// </param>
        /// <param name="column">
        /// The <see cref="Column"/> that is relevant to the new <see cref="Dimension"/>.
        /// </param>
        /// <returns>
        /// The <paramref name="column"/> prefixed by the <paramref name="table"/>,
        /// potentially with a number appended to it if this name is already in use.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="column"/> is <see langword="null"/>.
        /// </exception>
        public static string GetValidDimensionName(View view, string table, string column)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(column, "caption");

            string c = column.Trim(' ');

            string candidateName = c;
            // Only clouds below version 1.3 may use the bare column name. From 1.3 on, the
            // table-qualified name is tried first whenever a usable table name is given.
            if (view.Cloud.Version < new Version(1, 3) && IsValidViewMetadataName(view, candidateName))
            {
                return candidateName; // No conflicts
            }

            // Now there is a dimension with the same name...
            if (!string.IsNullOrEmpty(table) && table != view.Cloud.MergedColumns.Name)
            {
                candidateName = table.Trim(' ') + "." + c;
            }

            if (IsValidViewMetadataName(view, candidateName))
            {
                return candidateName; // No conflicts
            }

            // Add a number on the end
            int counter = 1;
            // The base is the table-qualified name when one was formed, so numbers go after it, as
            // in "Orders.Amount1".
            string baseName = candidateName;
            do
            {
                candidateName = string.Intern(baseName + counter.ToString());
                ++counter;
            } while (!IsValidViewMetadataName(view, candidateName));

            return candidateName;
        }

        /// <summary>
        /// Gets a legal <see cref="Dimension.Name"/> relating to a specific <see cref="Column"/>.
        /// </summary>
        /// <param name="view">
        /// The <see cref="View"/> for which a name is being created.
        /// </param>
        /// <param name="column">
        /// The <see cref="Column"/> that is relevant to the new <see cref="Dimension"/>.
        /// </param>
        /// <returns>
        /// The <paramref name="column"/>,
        /// potentially with a number appended to it if this name is already in use.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="column"/> is <see langword="null"/>.
        /// </exception>
        public static string GetValidDimensionName(View view, string column)
        {
            return GetValidDimensionName(view, null, column);
        }
        ///<summary>
        /// Returns a legal Name relating to a specific ViewColumn.
        ///</summary>
        ///<param name="c">Fresh ViewColumn</param>
        ///<returns>
        /// The Column, prefixed by the Table it belongs to, and potentially with a number
        /// appended to it if this name is already in use.
        ///</returns>
        public static string GetValidDimensionName(ViewColumn c)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");
            // The dimension is named after the column and prefixed with the name of the table that
            // holds the column.
            return GetValidDimensionName(c.View, c.Column.Table.Name, c.Column.Name);
        }

        /// <summary>
        /// Returns a valid dimension table name.
        /// </summary>
        /// <param name="cloud">
        /// The cloud into which the solution will be added.
        /// </param>
        /// <param name="baseName">
        /// The base name for the dimension.
        /// </param>
        /// <returns>
        /// A valid dimension table name.
        /// </returns>
        /// <exception cref="PrismNullArgumentException">
        /// <paramref name="baseName"/> is <see langword="null"/> or empty.
        /// </exception>
        public static string GetValidDimensionTableName(Cloud cloud, string baseName)
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty(baseName, "baseName");

            // The fixed prefix keeps dimension table names apart from plain table names drawn from
            // sources.
            string candidateName = "dTable_" + StringTools.GetPhysical(cloud.Version, baseName.Trim(' '));
            if (IsValidCloudMetadataName(cloud, candidateName))
            {
                return candidateName; // No conflicts
            }

            // Now there is a name with the same name...
            int counter = 1;
            baseName = candidateName;
            do
            {
                // The counter text also goes through the physical-name conversion, so the suffix
                // follows the same rules as the prefixed base.
                candidateName = String.Intern(
                    baseName + StringTools.GetPhysical(cloud.Version, counter.ToString()));
                ++counter;
            } while (!IsValidCloudMetadataName(cloud, candidateName));
            return candidateName;
        }

        #endregion MetadataNameFormation
    }
}
