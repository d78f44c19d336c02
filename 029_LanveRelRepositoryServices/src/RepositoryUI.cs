/*
 * Static yes/no prompts, shown through the environment's FrameManager, before repository elements
 * are removed or replaced. Each returns true when the user answers Yes, apart from the shortcut
 * cases handled before any prompt.
 */
using System;
using System.Windows.Forms;

using Prism.Runtime.AES.Host;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.Common;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.RepositoryServices
{
	public static class RepositoryUI
	{
        public static bool ConfirmRemoval(Environment env, IFile[] files)
        {
            // A null or empty array returns false before env is examined.
            if (files == null) return false;
            if (files.Length == 0) return false;
            
            return RepositoryUI.ConfirmRemoval(env, files.Length);
        }

		public static bool ConfirmRemoval(Environment env, int countOfFiles)
		{
			// With no environment, removal is confirmed without asking.
			if (env == null)
				return true;

			string caption = "Confirm Removal";
			string text = "Are you sure you want to delete these " + countOfFiles + " elements?\n\n";

			return (env.FrameManager.ShowQuestionMessageBox(text, caption,
				MessageBoxButtons.YesNo) == DialogResult.Yes);
		}
		public static bool ConfirmRemoval(Environment env, string caption)
		{
			// No environment, or an empty caption, confirms removal without a prompt.
			if (env == null)
				return true;
			if (string.IsNullOrEmpty(caption))
				return true;

			string title = "Confirm Removal";
			string message = "Are you sure you want to delete '" + caption + "'?\n\n";

			return (env.FrameManager.ShowQuestionMessageBox(message, title,
				MessageBoxButtons.YesNo) == DialogResult.Yes);
		}
		public static bool ConfirmRemoval(Environment env, IFile file)
		{
			if (file == null)
				return false;
			return ConfirmRemoval(env, RepositoryDocument.GetObjectCaption(file));
		}

		public static bool ConfirmReplace(Environment env, IFile file)
		{
			// The env check comes first, so a null env returns true even when file is null.
			if (env == null)
				return true;
			if (file == null)
				return false;

			string caption = "Confirm Replace";
			string text = "The Repository contains an element with the given Key '" + RepositoryDocument.GetObjectKey(file) + "' Would you like to replace the existing element?\n\n";

			return (env.FrameManager.ShowQuestionMessageBox(text, caption,
				MessageBoxButtons.YesNo) == DialogResult.Yes);
		}
		public static bool ConfirmReplace(Environment env, string caption)
		{
			if (env == null)
				return true;
			// Unlike ConfirmRemoval, an empty caption here refuses the replacement.
			if (string.IsNullOrEmpty(caption))
				return false;

			string title = "Confirm Replace";
			string message = "The Repository contains an element named '" + caption + "' Would you like to replace the existing element?\n\n";

			return (env.FrameManager.ShowQuestionMessageBox(message, title,
				MessageBoxButtons.YesNo) == DialogResult.Yes);
		}
	}
}
