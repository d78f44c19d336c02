/*
 * Rename-dialog arguments for a calculated measure, which validate each proposed caption and open
 * the dialog. The constructor turns on text-change validation and installs BeforeApplied.
 * BeforeApplied rejects, in this order: a caption CMTools.IsNested reports for the member; then,
 * only when VerifyWithRepository is set, a repository key that is too long or a clash with another
 * cached measure of the same parent dimension; and finally any caption matching an entry of
 * CustomCaptions. ShowDialog opens a modal RenameView. On OK it returns a deep clone carrying the
 * new caption, unique name and timestamp, otherwise null; the passed member itself is never
 * modified.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;

namespace LanveRel.InformationSharing.Views.RenameView
{
    /// <summary>Rename view arguments for a calculated measure, validating the new caption before it is applied.</summary>
    public class CalculatedMeasureArgs : RenameViewArgs
    {
        /// <summary>
        /// Member being renamed: BeforeApplied reads it and ShowDialog clones it, and this class
        /// never writes to it after construction.
        /// </summary>
        private CalculatedMember _member;

        /// <summary>Constructor</summary>
        public CalculatedMeasureArgs(CalculatedMember member, string renameCaption, string viewTitle)
            : base(member.Caption, renameCaption, viewTitle, null)
        {
            PrismNullArgumentException.VerifyNotNull(renameCaption, "renameCaption");
            PrismNullArgumentException.VerifyNotNull(viewTitle, "viewTitle");
            _member = member;
            // The base constructor received a null callback, so BeforeApplied is installed here as
            // the validation the view uses.
            IsValidatingOnTextChange = true;
            BeforeAppliedCallback = BeforeApplied;
        }

        /// <summary>Constructor with default values</summary>
        /// <param name="member"></param>
        public CalculatedMeasureArgs(CalculatedMember member)
            : this(member, "Assign new name for " + member.Caption, "Rename")
        {
        }

        /// <summary>Gets or sets a value indicating whether [verify with repository].</summary>
        /// <value><c>true</c> if [verify with repository]; otherwise, <c>false</c>.</value>
        public bool VerifyWithRepository { get; set; }

        /// <summary>Gets or sets the custom captions.</summary>
        /// <value>The custom captions.</value>
        public IEnumerable<string> CustomCaptions { get; set; }

        private void BeforeApplied(RenameView sender, BeforeAppliedArgs e)
        {
            // The nested check runs first and regardless of VerifyWithRepository; a failure here
            // skips all later checks.
            if (CMTools.IsNested(_member, e.NewCaption))
            {
                e.Cancel = true;
                e.ErrorMsg = "caption already defined for a nested custom measure.";
                return;
            }

            if (VerifyWithRepository)
            {
                // The key combines the new caption, the parent dimension's UniqueID and the data
                // source's Tag.
                string key = CMTools.GetUniqueId(e.NewCaption, _member.ParentDimension.UniqueID, _member.ParentDataSource.Tag);

                // The repository folder path length plus the key length must not exceed 240
                // characters; for example, a 200-character folder with a 41-character key gives
                // 241 and is rejected.
                if (e.NewCaption != null && (Prism.Runtime.Base.AppStatics.RepositoryFolder.Length + key.Length > 240))
                {
                    e.Cancel = true;
                    e.ErrorMsg = "Caption exceeds maximum allowed length.";
                    return;
                }

                CachedObjects cache = MetadataCache.Instance.GetWrappedCalculatedMeasures(_member.ParentDimension);

                // Matching ignores case, and the member's own cached entry is skipped by comparing
                // its UniqueID to Key, so changing only the case of its own caption passes.
                for (int i = 0; i < cache.Count; i++)
                {
                    if (cache[i].Caption.Equals(e.NewCaption, System.StringComparison.OrdinalIgnoreCase)
                        && !_member.UniqueID.Equals(cache[i].Key))
                    {
                        e.Cancel = true;
                        e.ErrorMsg = "<b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) + " Already exists in repository" + "</b>";

                        return;
                    }
                }
            }

            // Unlike the repository check, no entry is excluded here: any case-insensitive match
            // cancels.
            if (CustomCaptions != null)
            {
                foreach (string cap in CustomCaptions)
                {
                    if (cap.Equals(e.NewCaption, System.StringComparison.OrdinalIgnoreCase))
                    {
                        e.Cancel = true;
                        e.ErrorMsg = "<b>" + TooltipData.ReplaceIllegalChars(e.NewCaption) + " Already exists." + "</b>";
                        return;
                    }
                }
            }

        }

        /// <summary>Shows the dialog.</summary>
        /// <param name="env">The env.</param>
        public static CalculatedMember ShowDialog(Environment env, CalculatedMember member, string renameCaption, string viewTitle)
        {
            return ShowDialog(env, new CalculatedMeasureArgs(member, renameCaption, viewTitle));
        }

        /// <summary>Shows the dialog.</summary>
        /// <param name="args">The args.</param>
        /// <param name="env">The env.</param>
        public static CalculatedMember ShowDialog(Environment env, CalculatedMeasureArgs args)
        {
            PrismDialogResultArgs result = env.FrameManager.ShowFloatingModal(typeof(RenameView), args);

            CalculatedMember newMember = null;
            if (result.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // Works on a deep clone, so the caller decides whether to replace the original.
                // The unique name is recomputed from the new caption, and LastModified is stamped
                // with the current UTC time in ticks.
                newMember = args._member.DeepClone(true);
                newMember.Caption = (string)((object[])result.ReturnValues)[0];
                newMember.UniqueName = CMTools.GetUniqueId(newMember);
                newMember.LastModified = System.DateTime.Now.ToUniversalTime().Ticks;
            }

            // Null whenever the dialog closes with anything but OK.
            return newMember;
        }
    }
}
