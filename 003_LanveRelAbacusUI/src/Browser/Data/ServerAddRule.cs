/*
 * Validates a server entry typed into connection settings. An address must not be blank; a
 * descriptive name must not be blank and must not appear in the ConnectionVisual's list of invalid
 * names. The container's Value supplies that list, and IsDescriptiveName picks which rule applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using LanveRel.Abacus.UI.Browser.Controls;

namespace LanveRel.Abacus.UI.Browser.Data
{
    public class ServerAddRule : ValidationRule
    {
        public ServerAddRule()
        {

        }

        public TheContainer MyContainer
        {
            get { return _myContainer; }
            set { _myContainer = value; }
        }
        private TheContainer _myContainer;

        public bool IsDescriptiveName
        {
            get { return _isDescriptiveName; }
            set { _isDescriptiveName = value; }
        }
        private bool _isDescriptiveName;

        /// <summary>
        /// Trims and lowercases only the candidate, then matches exactly, so the list must already
        /// hold trimmed lowercase names: ' Prod ' matches 'prod' but not 'Prod'.
        /// </summary>
        public bool IsServerList(string serverName, List<string> serverLst)
        {
            return serverLst.Contains(serverName.Trim().ToLower());
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string CandidateServerNameResource;
            var ServerLst = new List<string>();
            // A non-string value throws here. In descriptive-name mode, so does a missing
            // container or a Value that is not a ConnectionVisual. Each case is reported as an
            // invalid name.
            try
            {
                CandidateServerNameResource = (string)value;
                if (IsDescriptiveName)
                {
                    ServerLst = ((ConnectionVisual)MyContainer.Value).InvalidServerDescriptiveNamesTrimmedAndLowered;
                }
            }
            catch (Exception)
            {
                return new ValidationResult(false, Resources.Localized.Browser.ConnectionSettings_InvalidName_Body);
            }

            if (string.IsNullOrWhiteSpace(CandidateServerNameResource))
            {
                if (this.IsDescriptiveName)
                {
                    return new ValidationResult(false, Resources.Localized.Browser.ConnectionSettings_EmptyDescriptiveName_Body);
                }
                else
                {
                    return new ValidationResult(false, Resources.Localized.Browser.ConnectionSettings_EmptyServerAdress);
                }
            }

            #region Validating the different name that the server already has
            // Address mode keeps the list empty, so only descriptive names are checked against it.
            if (this.IsDescriptiveName && IsServerList(CandidateServerNameResource, ServerLst))
            {
                return new ValidationResult(false, Resources.Localized.Browser.ConnectionSettings_InvalidName_Body);
            }

            #endregion

            return new ValidationResult(true, null);
        }
    }
}
