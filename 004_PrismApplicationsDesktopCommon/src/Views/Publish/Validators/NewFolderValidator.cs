/*
 * A validation rule for a new folder path, plus FoldersContainer, an element holding the
 * WebFoldersVM it checks against. As a FrameworkElement with a dependency property, the container
 * can get the folder list by binding. Validate runs the check and writes the result back to the
 * view model's IsNewFolderForcelyErrored flag through the container.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace Prism.Applications.Desktop.Common.Views.Publish.Validators
{
    public class NewFolderValidator : ValidationRule
    {
        private FoldersContainer _foldersContainer;
        public FoldersContainer FoldersContainer
        {
            get { return _foldersContainer; }
            set
            {
                _foldersContainer = value;
            }
        }

        #region ValidationRule Members

        /// <summary>
        /// Checks in order: null or unset is valid, blank is an empty-name error, no folder list is
        /// valid, then a trimmed case-insensitive match is a name-in-use error. Example: "Reports "
        /// against an existing "reports" fails.
        /// </summary>
        public ValidationResult GetValidationResult(object value, CultureInfo cultureInfo)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return new ValidationResult(true, null);

            string path = (string)value;

            if (string.IsNullOrWhiteSpace(path))
                return new ValidationResult(false, Resources.Localized.Publish.Error_newFolder_empty);

            if (this.FoldersContainer == null || this.FoldersContainer.Value == null || this.FoldersContainer.Value.Model == null)
                return new ValidationResult(true, null);

            if (this.FoldersContainer.Value.Model.Any(ef => ef.Path.Trim().Equals(path.Trim(), StringComparison.OrdinalIgnoreCase)))
                return new ValidationResult(false, Resources.Localized.Publish.Error_newFolder_nameInUse);

            return new ValidationResult(true, null);
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ValidationResult result = this.GetValidationResult(value, cultureInfo);

            // Without a container, the result is returned and no flag is written.
            if (this.FoldersContainer != null)
                this.FoldersContainer.IsErrored = !result.IsValid;

            return result;
        }

        #endregion
    }

    public class FoldersContainer : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(ViewModels.Publish.WebFoldersVM), typeof(FoldersContainer), new UIPropertyMetadata(null));

        /// <summary>
        /// With no Value, reads give false and writes are ignored.
        /// </summary>
        public bool IsErrored
        {
            get {
                if (Value == null)
                    return false;

                return Value.IsNewFolderForcelyErrored; 
            }
            set {
                if (Value == null)
                    return;

                Value.IsNewFolderForcelyErrored = value; 
            }
        }

        public ViewModels.Publish.WebFoldersVM Value
        {
            get { return (ViewModels.Publish.WebFoldersVM)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }
    }
}
