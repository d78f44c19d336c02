/*
 * Validates proposed names for a column and for a merged column as the user edits them, and
 * returns a WPF ValidationResult. ColumnNameValidator checks the new name against the other
 * columns of the column's own table. MergedColumnNameValidator checks it against the tables and
 * merged columns of the column's cloud. Each rule is built around the column being renamed, so
 * keeping that column's current name is accepted. Each rule can also hand every result, valid or
 * not, to an optional callback before returning it.
 */
using System.Globalization;
using System.Windows.Controls;

using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    public class ColumnNameValidator : ValidationRule
    {
        private readonly Column _column;
        private readonly GenericCallback<ValidationResult> _callback;

        /// <summary>
        /// The column is required; the callback may be null, in which case the result is only
        /// returned to the binding.
        /// </summary>
        internal ColumnNameValidator (Column c, GenericCallback<ValidationResult> callback = null)
        {
            PrismNullArgumentException.VerifyNotNull (c, "c");
            _column = c;
            _callback = callback;
        }

        /// <summary>
        /// The value is cast to string, so it must be a string or null; a null or empty name takes
        /// the empty-name branch.
        /// </summary>
        public override ValidationResult Validate (object value, CultureInfo cultureInfo)
        {
            var newName = (string) value;
            // A found column is a clash only when it is not the column being edited, so
            // re-entering its current name, such as "Amount" for a column already named "Amount",
            // yields ValidResult.
            Column column = _column.Table.Columns[newName];
            ValidationResult validationResult = null;
            if (string.IsNullOrEmpty (newName))
            {
                validationResult = new ValidationResult (false, Resources.Localized.Diagram.ColumnEditor_ValidationError_Name_EmptyName);
            }
            else if (column != null && column != _column)
            {
                // The message is formatted with the owning table's name and the rejected name, so
                // the user sees which table already holds it.
                validationResult = new ValidationResult (false,
                                                         string.Format (
                                                             Resources.Localized.Diagram.ColumnEditor_ValidationError_Name_ColumnExists, _column.Table.Name, newName));
            }
            else
            {
                validationResult = ValidationResult.ValidResult;
            }

            // The callback runs for every outcome, including ValidResult, so the listener learns
            // of both success and failure.
            if (_callback != null)
            {
                _callback (validationResult);
            }

            return validationResult;
        }
    }

    public class MergedColumnNameValidator : ValidationRule
    {
        private readonly MergedColumn _column;
        private readonly GenericCallback<ValidationResult> _callback;

        internal MergedColumnNameValidator (MergedColumn c, GenericCallback<ValidationResult> callback = null)
        {
            PrismNullArgumentException.VerifyNotNull (c, "c");
            _column = c;
            _callback = callback;
        }

        public override ValidationResult Validate (object value, CultureInfo cultureInfo)
        {
            var newName = (string)value;
            // The lookup searches the cloud's merged columns, not a single table, because merged
            // columns belong to the cloud.
            Column column = _column.Cloud.MergedColumns[newName];
            ValidationResult validationResult = null;
            if (string.IsNullOrEmpty (newName))
            {
                validationResult = new ValidationResult (false, Resources.Localized.Diagram.ColumnEditor_ValidationError_Name_EmptyName);
            }
            else if (_column.Cloud.Tables.Contains (newName))
            {
                validationResult = new ValidationResult (false, Resources.Localized.Diagram.ColumnEditor_ValidationError_Name_TableExists);
            }
            else if (column != null && column != _column)
            {
                validationResult = new ValidationResult (false, Resources.Localized.Diagram.ColumnEditor_ValidationError_Name_MergedColumnExists);
            }
            else
            {
                validationResult = ValidationResult.ValidResult;
            }

            if (_callback != null)
            {
                _callback (validationResult);
            }

            return validationResult;
        }
    }
}
