/*
 * Validates a cloud's new alias. Empty input fails, and so does an alias that another cloud of the
 * same parent view model already uses, ignoring letter case. With no wrapped cloud bound, every
 * value passes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace LanveRel.Abacus.UI.Browser.Data
{
    public class CloudAliasRules : ValidationRule
    {
        public CloudAliasRules()
        {

        }

        public AvailableCloudWrap CloudWrap
        {
            get
            {
                return _cloud;
            }
            set
            {
                _cloud = value;
            }
        }
        private AvailableCloudWrap _cloud;

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (CloudWrap == null || CloudWrap.Cloud == null)
            {
                return ValidationResult.ValidResult;
            }

            var res = ValidationResult.ValidResult;

            var newName = (string)value;
            if (string.IsNullOrEmpty(newName))
            {
                res = new ValidationResult(false, Prism.Runtime.Base.Branding.BrandStringFormatter.Convert(
                    "{0} cannot be defined with an empty Alias.", Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia));
            }
            else
            {
                // Counts every cloud of the parent whose name matches the input apart from letter
                // case, and this cloud is included in the count.
                var CountCloudSameAlias = CloudWrap.Cloud.ParentViewModel.Clouds.Count(ac => ac.Name.Equals(newName, StringComparison.OrdinalIgnoreCase));
                // If the name is unique, it can only exist once in databaseList.
                // If the name is not unique. it must be there as many times as it is unique + 1 => the sum of its uniqieness and itself
                var isAnyChangeExceptLetterCase = newName.Trim().ToLower() == CloudWrap.Cloud.Name.Trim().ToLower() ? true : false;
                // If the input differs from the current name only in case or surrounding spaces,
                // the cloud matches itself, so more than one match means a clash; otherwise any
                // match clashes. Example: renaming 'Sales' to 'SALES' counts 1 and passes, while
                // 'Orders' with an existing 'orders' counts 1 and fails.
                if (isAnyChangeExceptLetterCase && CountCloudSameAlias > 1 || !isAnyChangeExceptLetterCase && CountCloudSameAlias > 0)
                {
                    res = new ValidationResult(false, "Database with same Alias already exist in the server");
                }
            }

            return res;
        }
    }
}
