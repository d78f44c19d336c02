/*
 * Two commands on a set item. PopFilter replaces the item with the slicer assigned as its set's
 * slicer input, and it can execute only when that input is an ISlicer. Filter opens a modal slicer
 * dialog on a deep clone of the set. On OK it replaces the item with the returned set and
 * refreshes the host.
 */
#region Usings

using System;
using InformationSharingResources = LanveRel.InformationSharing.Resources;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Views.SlicerView;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Environment = Prism.Runtime.AES.Host.Environment;

#endregion

namespace LanveRel.InformationSharing.UICommands
{
	public class PopFilter : SetCommandBase
	{
		private ISlicer _input;

		public PopFilter(Environment env, SetItem setItem, ICommandHierarchyMember host)
			: base(env, setItem, host)
		{
			// The constructor throws when the slicer has no input parameter or none is assigned.
			// After these checks, _input stays null only when the first assigned value is not an
			// ISlicer.
			if (setItem.Set.Slicer.InputParameter == null)
			{
				throw new InvalidOperationException("set has no input parameter.");
			}

			if (!setItem.Set.Slicer.InputParameter.IsAssigned)
			{
				throw new InvalidOperationException("set has no input assigned.");
			}

			ExecuteHandler	  = ExecutionBodyCore;
			CanExecuteHandler = CanExecuteCore;

			InitInput();

			Caption = InformationSharingResources.WpfTooltulItems.PopFilterCaption;

			if (_input != null)
			{
				Tooltip = string.Format(InformationSharingResources.WpfTooltulItems.PopFilterTooltip, setItem.Caption, _input.Caption);
			}

			ImageUri = new Uri(@"/LanveRel.InformationSharing;component/Resources/images/filterRemove_16.png", UriKind.RelativeOrAbsolute);
		}

		private void InitInput()
		{
			if (SetItem.Set.Slicer.InputParameter == null)
			{
				return;
			}

			if (!SetItem.Set.Slicer.InputParameter.IsAssigned)
			{
				return;
			}

			// Only the first value of the input parameter is used.
			_input = SetItem.Set.Slicer.InputParameter.Value[0] as ISlicer;
		}

		private bool CanExecuteCore(object o)
		{
			return _input != null;
		}

		private object ExecutionBodyCore(object o)
		{
			int index = SetItem.Host.IndexOf(SetItem);

			// The item is replaced by a new set that wraps the input slicer. CanExecuteCore has
			// already required that value to be an ISlicer.
			SetItem.Host.ReplaceByDimensionality(new Set(((ISlicer)SetItem.Set.Slicer.InputParameter.Value[0])));

			SetItem.Host.Host.Refresh();

			return null;
		}
	}

	public class Filter : SetCommandBase
	{
		public static readonly Uri ItemImageUri = new Uri(@"/LanveRel.InformationSharing;component/Resources/images/filter.png", UriKind.RelativeOrAbsolute);

		public Filter(Environment env, SetItem setItem, ICommandHierarchyMember host)
			: base(env, setItem, host)
		{
			ExecuteHandler = ExecutionBodyCore;
			Caption	  	   = InformationSharingResources.WpfTooltulItems.FilterCaption;
			Tooltip	       = InformationSharingResources.WpfTooltulItems.FilterTooltip;
			ImageUri       = ItemImageUri;
		}

		private object ExecutionBodyCore(object o)
		{
			SlicerViewArgs args  = new SlicerViewArgs();
			// The dialog edits a deep clone, so cancelling leaves the item's set unchanged.
			args.InputWrapper	 = SetItem.Set.DeepClone();
			args.BeforeOkHandler = BeforeOk;
			args.Title			 = string.Format(InformationSharingResources.WpfTooltulItems.FilterDialogNewFilterTitle, SetItem.Caption);

			var dialogResult = Environment.FrameManager.ShowFloatingModal(typeof (SlicerAESView), new object[] { args });

			if (dialogResult.DialogResult == System.Windows.Forms.DialogResult.OK)
			{
				// The first return value is expected to be the edited Set. Only an OK result
				// replaces the item and refreshes the host.
				SetItem.Host.ReplaceByDimensionality((IAssignable)(Set)((object[])dialogResult.ReturnValues)[0]);

				SetItem.Host.Host.Refresh();
			}

			return null;
		}

		/// <summary>
		/// Accepts every OK without cancelling it.
		/// </summary>
		private void BeforeOk(Set s, CancelableEventArgs e) {}
	}
}
