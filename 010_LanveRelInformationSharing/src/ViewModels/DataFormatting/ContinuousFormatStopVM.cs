/*
 * Holds one stop of a continuous format: a value of type TValue and an expression edited through a
 * child view model. Value is a working copy filled from the model on attach, and the model changes
 * only when SaveCommand_Execute writes Value back and saves the expression.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.Interfaces;
using Prism.Dravovex.ViewModels;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
	public abstract class ContinuousFormatStopVM<TValue> : ViewModel<Environment, ContinuousFormatStop<TValue>>
	{
		public ContinuousFormatStopVM()
		{
		}

		public ContinuousFormatStopVM(ContinuousFormatStopsVM<TValue> parentViewModel)
		{
			ParentViewModel = parentViewModel;
		}

		public ContinuousFormatStopVM(ContinuousFormatStop<TValue> model)
			: base(model)
		{
		}

		public ContinuousFormatStopVM(ContinuousFormatStop<TValue> model, ContinuousFormatStopsVM<TValue> parentViewModel)
			: base(model)
		{
			ParentViewModel = parentViewModel;
		}

		public ContinuousFormatStopVM(ContinuousFormatStop<TValue> model, Environment env)
			: base(env, model)
		{
		}

		/// <summary>
		/// Starts with no model and attaches after setting the parent, so Value and the expression
		/// are filled by AttachModel below.
		/// </summary>
		public ContinuousFormatStopVM(ContinuousFormatStop<TValue> model, Environment env, ContinuousFormatStopsVM<TValue> parentViewModel)
			: base(env, null)
		{
			ParentViewModel = parentViewModel;
			AttachModel(model);
		}

		private TValue _value;
		public TValue Value
		{
			get { return _value; }
			set { UpdateOnChangeAndRaise(ref _value, value); }
		}

		private UalExpressionVM _ualExpressionVM;
		public UalExpressionVM UalExpressionVM
		{
			get
			{
				// Created on first read with no model and this stop as its custom parent.
				if (_ualExpressionVM == null)
					_ualExpressionVM = new UalExpressionVM(null, Environment) { CustomParentViewModel = this };

				return _ualExpressionVM;
			}
			protected set
			{
				_ualExpressionVM = value;
			}
		}

		private ContinuousFormatStopsVM<TValue> _parentViewModel;
		public ContinuousFormatStopsVM<TValue> ParentViewModel
		{
			get { return _parentViewModel; }
			set { UpdateOnChangeAndRaise(ref _parentViewModel, value); }
		}

		public override void AttachModel(ContinuousFormatStop<TValue> model, bool attachOwningThread)
		{
			// A null model goes to the base but leaves Value and the expression as they were.
			base.AttachModel(model, attachOwningThread);

			if (model != null)
			{
				UalExpressionVM.AttachModel(model.Expression);
				Value = model.Value;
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

		public bool SaveCommand_CanExecute(object parameter)
		{
			// Saving is allowed only when a model is attached and the expression's own save
			// command can run.
			return Model != null && UalExpressionVM != null && UalExpressionVM.SaveCommand.CanExecute(null);
		}

		public object SaveCommand_Execute(object parameter)
		{
			Model.Value = Value;
			UalExpressionVM.SaveCommand.Execute();

			return null;
		}
	}
}
