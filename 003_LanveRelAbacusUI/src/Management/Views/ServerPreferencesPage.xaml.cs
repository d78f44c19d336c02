/*
 * Validation rules for the server preference port fields. Each parses the input as a 64-bit
 * integer. Null, unset or non-numeric input is rejected with a branded, localized message.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base.Branding;
using Brand = Prism.Runtime.Common.Resources.Branding.Brand;

namespace LanveRel.Abacus.UI.Management.Views
{
    public class RenneTiaFirstPortValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            long port = -1;
            // Accepts 10000 through 999999: "10000" passes, while "9999" and "1000000" fail.
            if (value != null && value != DependencyProperty.UnsetValue && Int64.TryParse(value.ToString(), out port) && 10000 <= port && port < 1000000)
            {
                return new ValidationResult(true, null);
            }
            return new ValidationResult(false, BrandStringFormatter.Convert(ServerPreferences.tooltip_ECubeFirstPort_InvalidRange, Brand.Brand_rennetia));
        }
    }
    public class ECMemoryManagerValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            long port = -1;
            // Accepts 1 through 65534 because the upper bound is exclusive: "65534" passes, while
            // "0" and "65535" fail.
            if (value != null && value != DependencyProperty.UnsetValue && Int64.TryParse(value.ToString(), out port) && 1 <= port && port < 65535)
            {
                return new ValidationResult(true, null);
            }
            return new ValidationResult(false, BrandStringFormatter.Convert(ServerPreferences.tooltip_ECMemoryManagerPort_InvalidRange, Brand.Brand_rennetia));
        }
    }
}
