/*
 * Turns a DocumentRight that denies opening a document into the title, subtitle and message of a
 * RestrictionDialog. GetErrorDialogArgs is the public entry: it filters out rights with none of
 * the bits 0xFFE0 set and null file names, then asks the three private lookups for text. Title and
 * subtitle sort the rights into restriction and error groups, while the message is specific to
 * each right and may include the file name and the author's email. A right not listed in a lookup
 * yields "N/A".
 */
using System;
using System.Text;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using System.IO;
using LanveRel.InformationSourceManager.Controls.Restrictions;
using Prism.Runtime.Base;

namespace Prism.Applications.Desktop.Common.Execution
{
    public static class DocOpenErrors
    {
        /// <summary>
        /// The nine restriction rights share one title and the two error rights another.
        /// GetErrorSubTitle uses the same grouping, so a new right must be added to both.
        /// </summary>
        static string GetErrorTitle(DocumentRight right)
        {
            switch (right)
            {
                case DocumentRight.AbsentDueToAccount:
                case DocumentRight.AbsentDueToUserEmailList:
                case DocumentRight.AbsentDueToWorkgroupsNotAuthenticated:
                case DocumentRight.AbsentDueToLicenseAccountInconsistency:
                case DocumentRight.AbsentDueToLicenseInsufficient:
                case DocumentRight.AbsentDueToAuthorSubscription:
                case DocumentRight.AbsentDueToAuthorFreeSubscription:
                case DocumentRight.AbsentDueToCorporateNotActive:
                case DocumentRight.AbsentDueToCorporateActiveUser:
                    return "Document Restricted";

                case DocumentRight.AbsentDueToError:
                case DocumentRight.AbsentDueToLoadException:
                    return "Unable to open Document";
            }

            return "N/A";
        }
        /// <summary>
        /// Lowercase phrases, grouped exactly as in GetErrorTitle.
        /// </summary>
        static string GetErrorSubTitle(DocumentRight right)
        {
            switch (right)
            {
                case DocumentRight.AbsentDueToAccount:
                case DocumentRight.AbsentDueToUserEmailList:
                case DocumentRight.AbsentDueToWorkgroupsNotAuthenticated:
                case DocumentRight.AbsentDueToLicenseAccountInconsistency:
                case DocumentRight.AbsentDueToLicenseInsufficient:
                case DocumentRight.AbsentDueToAuthorSubscription:
                case DocumentRight.AbsentDueToAuthorFreeSubscription:
                case DocumentRight.AbsentDueToCorporateNotActive:
                case DocumentRight.AbsentDueToCorporateActiveUser:
                    return "the document cannot be opened";

                case DocumentRight.AbsentDueToError:
                case DocumentRight.AbsentDueToLoadException:
                    return "an error occured while trying to open the document";
            }

           return "N/A";
        }
        /// <summary>
        /// Messages embed &lt;br&gt;&lt;/br&gt; pairs as line breaks and &lt;b&gt; for emphasis.
        /// The name is the file name without directory or extension, so "docs/plan.abc" gives
        /// "plan". A null authorEmail is concatenated as empty text.
        /// </summary>
        static string GetErrorMessage(DocumentRight right, string fullName, string authorEmail)
        {
            string name = Path.GetFileNameWithoutExtension(fullName);

            switch (right)
            {
               // Only this case and the two error cases insert the document name.
               case DocumentRight.AbsentDueToUserEmailList:
                    return "You are not authorized to open the document '" + name + @"'." + @"<br></br><br></br>"
                                + @"<br></br><br></br>"
                                + @"To gain access to this file please contact its author (" + authorEmail + @")."
                        ;

                case DocumentRight.AbsentDueToCorporateActiveUser:
                    return "Your license is of different Account than the one defined with the document." + @"<br></br><br></br>"
                       + @"If you need to work with this document you can:" + @"<br></br><br></br>"
                        + @"        a. Be under the same account as the document's author (" + authorEmail + @")." + @"<br></br><br></br>"
                        + @"<b>or</b>" + @"<br></br><br></br>"
                        + @"        b. Have the document's author upgrade his/her license to <b>Distributor</b>.";

                // The license name 'Personal' is fixed text here, while the 'Free' case below
                // builds its product name with BrandStringFormatter.
                case DocumentRight.AbsentDueToAuthorSubscription:
                    return "Your license ('Personal') of Prism does not permit you to open this document." + @"<br></br><br></br>"
                                + @"" + @"<br></br><br></br>"
                                + @"You will need to upgrade your license to proceed.";

                case DocumentRight.AbsentDueToAuthorFreeSubscription:
                    return "This document cannot be opened by an Unlicensed-Viewer." + @"<br></br><br></br>"
                                + @"If you need to work with this document you can:" + @"<br></br><br></br>"
                                + @"        a. Have its author upgrade his/her" + "\t" + @" license (" + authorEmail + @")" + @"<br></br><br></br>"
                                + @"<b>or</b>" + @"<br></br><br></br>"
                                + @"        b. Upgrade your license to <b>Licensed Viewer</b>.";

                case DocumentRight.AbsentDueToWorkgroupsNotAuthenticated:
                    return "You cannot open this document because this document is restricted to a closed group of users and your account hasn't been authenticated with our servers."
                        + @"<br></br><br></br>"
                        + BrandStringFormatter.Convert("Please restart {0} and authenticate with our servers.", Brand.Brand_bistudio)
                        ;

                case DocumentRight.AbsentDueToLicenseInsufficient:
                    return BrandStringFormatter.Convert("Your license ('Free') of {0} does not permit you to open this document.", Brand.Brand_prism)
                      + @"<br></br><br></br>"
                      + @""
                      + @"<br></br><br></br>"
                      + @"You will need to upgrade your license to proceed.";

                // These three rights share the same author-only message.
                case DocumentRight.AbsentDueToCorporateNotActive:
                case DocumentRight.AbsentDueToLicenseAccountInconsistency:
                case DocumentRight.AbsentDueToAccount:
                    return "This document may only be opened by its author."
                         + @"<br></br><br></br>"
                         + @""
                         + @"<br></br><br></br>"
                         + @"If you need to work with this document, have its author upgrade his/her license (" + authorEmail + @").";

                case DocumentRight.AbsentDueToLoadException:
                    return "An error has occurred while opening the document '" + name + @"'." + @"<br></br><br></br>"
                              + @"" + @"<br></br><br></br>"
                              + @"The document cannot be opened.";

                // This branded message blames the file format or corruption, while
                // AbsentDueToLoadException gives only a generic failure.
                case DocumentRight.AbsentDueToError:
                    return "An error has occurred while opening the document '" + name + @"'." + @"<br></br><br></br>"
                                + @"" + @"<br></br><br></br>"
                                + BrandStringFormatter.Convert("It is either not a {0} document or it is corrupt.", Brand.Brand_bistudio);
            }

            return "N/A";
        }
        /// <summary>
        /// Returns null when the right has none of the bits 0xFFE0 set or fullName is null, so
        /// callers must handle null. For example, 0x1F &amp; 0xFFE0 is 0 and gives null, while 0x20
        /// passes; bits above 0xFFFF are ignored by the mask. The upgrade button is offered only
        /// for the three license-related rights whose messages ask for an upgrade.
        /// </summary>
        public static RestrictionDialog.RestrictionArgs GetErrorDialogArgs(DocumentRight right,
            string fullName, string authorEmail)
        {
            if (((int)right & 0xFFE0) == 0 || fullName == null) return null;

            return new RestrictionDialog.RestrictionArgs()
            {
                Message = GetErrorMessage(right, fullName, authorEmail),
                SubTitle = GetErrorSubTitle(right),
                Title = GetErrorTitle(right),

                ShowUpgradeButton = right == DocumentRight.AbsentDueToAuthorFreeSubscription || right == DocumentRight.AbsentDueToLicenseInsufficient || right == DocumentRight.AbsentDueToAuthorSubscription,
            };
        }
       
    }
}
