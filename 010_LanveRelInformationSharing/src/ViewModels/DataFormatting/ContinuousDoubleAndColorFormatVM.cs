/*
 * Edits a format made of a continuous numeric part and a color part, where the color is either a
 * continuous color scale or a set of conditions. Three child view models, each created on first
 * read, hold those parts. AttachModel hands each child its piece of the stored model, and
 * SaveCommand_Execute writes the children back and puts the active color child's model into the
 * stored Color. Two flags pick the color mode and clear each other, and ColorState reads and
 * writes them as one three-way value. Turning a flag on while its child has no model builds a
 * default color from data found several parents up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Dravovex.ViewModels;
using Prism.Libraries.QuestionComposition.Data;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
	public abstract class ContinuousDoubleAndColorFormatVM : VisualFormatVM
	{
		public ContinuousDoubleAndColorFormatVM()
		{
		}

		public ContinuousDoubleAndColorFormatVM(VisualFormatCollectionVM parentViewModel)
			: this()
		{
			ParentViewModel = parentViewModel;
		}

		public ContinuousDoubleAndColorFormatVM(ContinuousDoubleAndColorFormat model)
			: base(model)
		{
		}

		/// <summary>
		/// Uses the parameterless base constructor and attaches only after ParentViewModel is set,
		/// so a conditional child created during attachment already receives that parent.
		/// </summary>
		public ContinuousDoubleAndColorFormatVM(ContinuousDoubleAndColorFormat model, VisualFormatCollectionVM parentViewModel)
		{
			ParentViewModel = parentViewModel;
			AttachModel(model);
		}

		public ContinuousDoubleAndColorFormatVM(ContinuousDoubleAndColorFormat model, Environment env)
			: base(model, env)
		{
		}

		/// <summary>
		/// Goes through the (model, env) constructor with no model, then sets the parent before
		/// attaching, for the same reason as the constructor without an environment.
		/// </summary>
		public ContinuousDoubleAndColorFormatVM(ContinuousDoubleAndColorFormat model, Environment env, VisualFormatCollectionVM parentViewModel)
			: this(null, env)
		{
			ParentViewModel = parentViewModel;
			AttachModel(model);
		}

		private ContinuousDoubleFormatVM _doubleFormatViewModel;
		public ContinuousDoubleFormatVM DoubleFormatViewModel
		{
			get
			{
				// Created with no model and this view model as its parent; AttachModel supplies
				// the model later.
				if (_doubleFormatViewModel == null)
					_doubleFormatViewModel = new ContinuousDoubleFormatVM(null, Environment, this);

				return _doubleFormatViewModel;
			}

			set { UpdateOnChangeAndRaise(ref _doubleFormatViewModel, value); }
		}

		private ContinuousColorFormatVM _colorFormatViewModel;
		public ContinuousColorFormatVM ColorFormatViewModel
		{
			get
			{
				if (_colorFormatViewModel == null)
					_colorFormatViewModel = new ContinuousColorFormatVM(null, Environment, this);

				return _colorFormatViewModel;
			}

			set { UpdateOnChangeAndRaise(ref _colorFormatViewModel, value); }
		}

		private ConditionalFormatVM _colorConditionalFormatViewModel;
		public ConditionalFormatVM ColorConditionalFormatViewModel
		{
			get
			{
				// Unlike the other two children, this one is parented to the format collection
				// rather than to this view model.
				if (_colorConditionalFormatViewModel == null)
					_colorConditionalFormatViewModel = new ConditionalFormatVM(null, Environment, ParentViewModel);

				return _colorConditionalFormatViewModel;
			}

			set { UpdateOnChangeAndRaise(ref _colorConditionalFormatViewModel, value); }
		}

		protected enum State
		{
			None,
			Conditional,
			Continuous
		}

		protected State ColorState
		{
			get
			{
				// Continuous is tested first; the flag setters keep both flags from being true at
				// once.
				if (IsContinuousColorFormat)
					return State.Continuous;
				if (IsConditionalColorFormat)
					return State.Conditional;
				return State.None;
			}
			set
			{
				IsConditionalColorFormat = value == State.Conditional;
				IsContinuousColorFormat = value == State.Continuous;
			}
		}

		private bool _isConditionalColorFormat;
		public bool IsConditionalColorFormat
		{
			get { return _isConditionalColorFormat; }
			set

			{
				// Only a real change to true goes on: an unchanged value or false stops here, and
				// false leaves the continuous flag alone.
				if (!UpdateOnChangeAndRaise(ref _isConditionalColorFormat, value))
					return;

				if (!value)
					return;

				IsContinuousColorFormat = false;

				// A default is built only when the conditional child has no model, so switching
				// back to this mode keeps conditions already edited. The defaults need the
				// metadata two parents up and the reference provider four parents up, so that
				// parent chain must be set by now.
				if (ColorConditionalFormatViewModel.Model == null)
				{
					var color = DataFormattingDefaults.SetDefaultMeasureBackgroundColorConditions(new ConditionalHighlightFormat() as ConditionalFormat, (IMember)ParentViewModel.ParentViewModel.Model.Metadata, ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider);
					ColorConditionalFormatViewModel.AttachModel(color);
					// After the new conditions are attached, each condition's expression reloads
					// its context through ThreadTools.Run.
					ThreadTools.Run("ReloadConditionsContext", () =>
					{
						if (ColorConditionalFormatViewModel.Conditions != null && ColorConditionalFormatViewModel.Conditions.ViewModels != null)
							ColorConditionalFormatViewModel.Conditions.ViewModels.ForEach(c => c.UalExpressionViewModel.ReloadContext());
					});
				}
			}
		}

		private bool _isContinuousColorFormat;
		public bool IsContinuousColorFormat
		{
			get { return _isContinuousColorFormat; }
			set
			{
				if (!UpdateOnChangeAndRaise(ref _isContinuousColorFormat, value))
					return;

				if (!value)
					return;

				IsConditionalColorFormat = false;

				// Same rule as the conditional setter: a default continuous color is built only
				// when the child has none, and then the scale's expression and every stop's
				// expression reload their context.
				if (ColorFormatViewModel.Model == null)
				{
					var color = DataFormattingDefaults.GetDefaultContinuousColorFormat((IMember)ParentViewModel.ParentViewModel.Model.Metadata, ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider);
					ColorFormatViewModel.AttachModel(color);
					ThreadTools.Run("ReloadConditionsContext", () =>
					{
						if (ColorFormatViewModel.UalExpressionViewModel != null)
							ColorFormatViewModel.UalExpressionViewModel.ReloadContext();
						if (ColorFormatViewModel.StopsViewModel != null && ColorFormatViewModel.StopsViewModel.ViewModels != null)
							ColorFormatViewModel.StopsViewModel.ViewModels.ForEach(svm => svm.UalExpressionVM.ReloadContext());

					});
				}
			}
		}

		public override void AttachModel(VisualFormat model, bool attachOwningThread)
		{
			// Re-attaching the same model does nothing, so the children and the color mode are not
			// reset.
			if (Model == model)
				return;

			base.AttachModel(model, attachOwningThread);

			var doubleAndColor = model as ContinuousDoubleAndColorFormat;

			if (doubleAndColor == null)
			{
				// Any model that is not a double-and-color format clears all three children and
				// the color mode.
				ColorState = State.None;
				DoubleFormatViewModel.AttachModel(null);
				ColorFormatViewModel.AttachModel(null);
				ColorConditionalFormatViewModel.AttachModel(null);
				return;
			}

			DoubleFormatViewModel.AttachModel(doubleAndColor.Double as ContinuousDoubleFormat);

			// The color mode follows the runtime type of the stored color; if it is neither type,
			// no color mode is active and neither child keeps an earlier model's color.
			if (doubleAndColor.Color is ConditionalFormat)
			{
				ColorConditionalFormatViewModel.AttachModel(doubleAndColor.Color as ConditionalFormat);
				ColorFormatViewModel.AttachModel(null);
				// The mode is set after the child gets its model, so the flag setter, which builds
				// a default only when the child's Model is null, finds the attached color instead.
				ColorState = State.Conditional;
			}
			else if (doubleAndColor.Color is ContinuousColorFormat)
			{
				ColorFormatViewModel.AttachModel(doubleAndColor.Color as ContinuousColorFormat);
				ColorConditionalFormatViewModel.AttachModel(null);
				ColorState = State.Continuous;
			}
			else
			{
				ColorFormatViewModel.AttachModel(null);
				ColorConditionalFormatViewModel.AttachModel(null);
				ColorState = State.None;
			}
		}

		private GenericCommand _saveCommand;
		public GenericCommand SaveCommand
		{
			get
			{
				if (_saveCommand == null)
					_saveCommand = new GenericCommand(null, SaveCommand_Execute, SaveCommand_CanExecute);

				return _saveCommand;
			}
		}

		public override bool SaveCommand_CanExecute(object parameter)
		{
			return Model != null;
		}

		public override object SaveCommand_Execute(object parameter)
		{
			// The base save runs first, then the numeric part's expression and each of its stops
			// copy their edits into their models.
			base.SaveCommand_Execute(null);

			DoubleFormatViewModel.UalExpressionViewModel.SaveCommand.Execute();
			DoubleFormatViewModel.StopsViewModel.ViewModels.ForEach(vm => vm.SaveCommand.Execute());

			// Only the active color child is written into the stored Color and saved; with no
			// color mode, Color keeps whatever value it already had.
			switch (ColorState)
			{
				case State.Continuous:
					(Model as ContinuousDoubleAndColorFormat).Color = ColorFormatViewModel.Model;
					ColorFormatViewModel.UalExpressionViewModel.SaveCommand.Execute();
					ColorFormatViewModel.StopsViewModel.ViewModels.ForEach(vm => vm.SaveCommand.Execute());
					break;
				case State.Conditional:
					(Model as ContinuousDoubleAndColorFormat).Color = ColorConditionalFormatViewModel.Model;
					ColorConditionalFormatViewModel.SaveCommand_Execute(null);
					break;
				case State.None:
					break;
				default:
					break;
			}

			return null;
		}
	}
}
