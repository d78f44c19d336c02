/*
 * Handles the callback for newly created sets. The SetHandler exposed by Handler calls
 * Implementation, which stores the set and pushes it to MetadataCache. It does so directly, or
 * after the user names the set in a floating modal rename view. While that view is open,
 * BeforeApplied rejects a name already used by another set of the same dimensionality.
 */
using System;
using System.Windows.Forms;
using Prism.Runtime.AES.Host;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager.Cache;
using Prism.Runtime.Common;
using LanveRel.InformationSharing.Views.RenameView;
using Prism.Runtime.Base.Exceptions;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tools
{
	public class RepositorySetHandler
	{
		private Set _createdSet;
		private bool _showRenameView;
		private SetHandler _handler;
		private Environment _env;

		public RepositorySetHandler(Environment env,bool showRenameView)
		{
			PrismNullArgumentException.VerifyNotNull(env, "env");

			_env = env;
			_showRenameView = showRenameView;
			_handler = new SetHandler(Implementation);
		}

		private void Implementation(Set set)
		{
			if (set == null)
				return;
			// _createdSet is stored before the dialog opens, because BeforeApplied reads it to
			// leave the set itself out of the duplicate check.
			_createdSet = set;
			if (!_showRenameView)
			{
				MetadataCache.Instance.UpdateSet(set);
				return;
			}
			RenameViewArgs renameArgs = new RenameViewArgs(set.Caption, "Assign a name for the newly created Set:", "Name the set", new BeforeAppliedHandler(BeforeApplied));
			PrismDialogResultArgs dialogResult = _env.FrameManager.ShowFloatingModal(typeof(Views.RenameView.RenameView), renameArgs);
			// On any result other than OK, the set keeps its original caption and the cache is not
			// updated.
			if (dialogResult.DialogResult == DialogResult.OK)
			{
				// The first return value becomes the caption of both the set and its slicer.
				set.Caption = set.Slicer.Caption = (string)((object[])dialogResult.ReturnValues)[0];
				MetadataCache.Instance.UpdateSet(set);
			}
		}

		public SetHandler Handler
		{
			get
			{
				return _handler;
			}
		}

		private void BeforeApplied(Views.RenameView.RenameView sender, BeforeAppliedArgs e)
		{
			if (_createdSet == null)
				return;
			Prism.Libraries.QuestionComposition.Data.Sets.SetCollection sets = MetadataCache.Instance.GetSets(_createdSet.Dimensionality);
			
			for (int i = 0; i < sets.Count;i++)                
			{
				// Names are compared ignoring case, so "Sales" clashes with an existing "SALES"
				// unless both have the same UniqueID.
				if (sets[i].Caption.Equals(e.NewCaption, StringComparison.OrdinalIgnoreCase) && !
					_createdSet.UniqueID.Equals(sets[i].UniqueID))
				{
					e.Cancel = true;
					e.ErrorMsg = "<b>" + e.NewCaption + " Already exists in repository" + "</b>";
					return;
				}
			}
		}
	}
	
}
