/*
 * Validates a new folder path: empty input fails, and when a folder view model is assigned, a path
 * matching an existing folder's path fails with a name-in-use message. Without a view model, any
 * non-empty string passes.
 */
#region

using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Prism.Applications.Desktop.Common.Resources.Localized;
using Prism.Applications.Desktop.Common.ViewModels.Publish;
using System.ComponentModel;

#endregion

namespace Prism.Applications.Desktop.Common.Resources.Validators
{
    public class NoneExistingFolderValidator : ValidationRule, INotifyPropertyChanged
    {
        private WebFoldersVM
            _foldersViewModel;

        public NoneExistingFolderValidator()
        {
        }

        /// <summary>
        /// Source of the existing folders; while null, the duplicate check is skipped. The setter
        /// raises no PropertyChanged.
        /// </summary>
        public WebFoldersVM
            FoldersViewModel
        {
            get { return _foldersViewModel; }
            set
            {
                _foldersViewModel = value;
            }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(value as string))
                return new ValidationResult(false, Localized.Publish.Error_emptyAddress);
            if (FoldersViewModel == null)
                return new ValidationResult(true, null);
            // Only the input is trimmed, and the comparison is ordinal and case-insensitive, so "
            // Reports " matches an existing "reports", but an existing path with surrounding
            // spaces never matches.
            if (FoldersViewModel.ViewModels.Any(fvm => fvm.Model.Path.Equals(((string) value).Trim(),StringComparison.OrdinalIgnoreCase)))
                return new ValidationResult(false, Localized.Publish.Error_newFolder_nameInUse);
            return new ValidationResult(true, null);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }
        #endregion
    }
}
