/*
 * A validation rule that rejects an empty table name, or a name that the table's cloud already
 * resolves to a different table. Re-entering the table's own current name is accepted.
 */
using System.Globalization;
using System.Windows.Controls;

using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    public class TableNameValidator : ValidationRule
    {
        private readonly Table _table;

        internal TableNameValidator (Table t)
        {
            PrismNullArgumentException.VerifyNotNull (t, "t");
            _table = t;
        }

        public override ValidationResult Validate (object value, CultureInfo cultureInfo)
        {
            ValidationResult validationResult = null;

            var newName = (string)value;

            // Returns at once with a fixed, non-localized message, so the cloud lookup never runs
            // on a null or empty name.
            if (string.IsNullOrEmpty (newName))
            {
                validationResult = new ValidationResult (false, "Name cannot be empty");
                return validationResult;
            }
            Table table = _table.Cloud.GetTable (newName);

            // A lookup result that is the edited table itself is not a clash, so re-entering the
            // current name passes.
            if (table != null && table != _table)
            {
                validationResult = new ValidationResult (false, Resources.Localized.Diagram.Table_ValidationError_Name_TableExists);
            }
            else
            {
                validationResult = ValidationResult.ValidResult;
            }

            return validationResult;
        }


    }
}
