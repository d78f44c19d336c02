namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
	using LanveRel.InformationSourceManager.DataFormatting;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.Base;
	using Prism.Runtime.Base.ObjectModel;
	using Prism.Dravovex.ViewModels;
	using System.Linq;

	/// <summary>
	/// Represents a view model for conditional formats
	/// </summary>
	public class ConditionalFormatVM : VisualFormatVM
	{

		#region Fields

		private ConditionsVM _conditions;

		// Commands
		private GenericCommand _addCommand;
		private GenericCommand _saveCommand;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ConditionalFormatVM class
		/// </summary>
		public ConditionalFormatVM()
		{
		}

		/// <summary>
		/// Binds only the parent; no model is attached until AttachModel is called later.
		/// </summary>
		public ConditionalFormatVM(VisualFormatCollectionVM parentViewModel)
			: this()
		{
			ParentViewModel = parentViewModel;
		}

		/// <summary>
		/// Initializes a new instance of the ConditionalFormatVM class
		/// </summary>
		/// <param name="model">The actual conditonal format to attach</param>
		public ConditionalFormatVM(ConditionalFormat model)
			: base(model)
		{
		}
		/// <summary>
		/// Initializes a new instance of the ConditionalFormatVM class
		/// </summary>
		/// <param name="model">The actual conditonal format to attach</param>
		/// <param name="parentViewModel">The parent view model</param>
		public ConditionalFormatVM(ConditionalFormat model, VisualFormatCollectionVM parentViewModel)
		{
			// The parent is set before the model is attached, so AttachModel and the conditions it
			// loads can already reach the parent chain.
			ParentViewModel = parentViewModel;
			AttachModel(model, false);
		}
		/// <summary>
		/// Initializes a new instance of the ConditionalFormatVM class
		/// </summary>
		/// <param name="model">The actual conditonal format to attach</param>
		/// <param name="env">The environment</param>
		public ConditionalFormatVM(ConditionalFormat model, Environment env)
			: base(model, env)
		{
		}
		/// <summary>
		/// Initializes a new instance of the ConditionalFormatVM class
		/// </summary>
		/// <param name="model">The actual conditonal format to attach</param>
		/// <param name="env">The environment</param>
		/// <param name="parentViewModel">The parent view model</param>
		public ConditionalFormatVM(ConditionalFormat model, Environment env, VisualFormatCollectionVM parentViewModel)
			: this((ConditionalFormat)null, env)
		{
			// The chained constructor passes a null model so the base only takes the environment;
			// the real model is attached afterwards, once the parent is known.
			ParentViewModel = parentViewModel;
			AttachModel(model, false);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the view model of the child conditions
		/// </summary>
		public ConditionsVM Conditions
		{
			get
			{
				// Created on first access with no conditions of its own; AttachModel later binds
				// it to the model's condition list, so this getter never returns null.
				if (_conditions is null) _conditions = new ConditionsVM((BindableCollection<Condition>)null, Environment, this);
				return _conditions;
			}
			set { UpdateOnChangeAndRaise(ref _conditions, value, () => Conditions); }
		}

		#endregion

		#region Operations

		/// <summary>
		/// Attaches a visual format to this view model
		/// </summary>
		/// <param name="model">The model to attach</param>
		/// <param name="attachOwningThread">Whether the owning thread is attached as well</param>
		public override void AttachModel(VisualFormat model, bool attachOwningThread)
		{
			// Reattaching the same model is a no-op, which avoids reloading the conditions and
			// raising change notifications for nothing.
			if (Model == model) return;
			var cond = model as ConditionalFormat;
			base.AttachModel(model, attachOwningThread);
			// A model that is not a ConditionalFormat (or null) still goes to the base, but the
			// conditions view model keeps whatever it held before.
			if (cond != null)
			{
				Conditions.AttachModel(cond.Conditions);
			}
			RaisePropertyChanged(() => Conditions);
		}

		#endregion

		#region Commands

		/// <summary>
		/// Gets the add command
		/// </summary>
		public GenericCommand AddCommand {
            get
            {
                if (_addCommand is null) _addCommand = new GenericCommand(null, new GenericArgReturnCallback<object, object>(AddCommand_Execute), AddCommand_CanExecute);
                return _addCommand;
            }
        }

		/// <summary>
		/// Determines the logic whether or not the AddCommand is executable.
		/// </summary>
		/// <remarks>
		/// If a derived class does not specify this method, its base method will be executed.
		/// this.GetType() may be used to determine this situation (if it is necessary to be identified in 
		/// this method). 
		/// </remarks>
		/// <param name="parameter">parameter associated with this command (same as command)</param>
		/// <returns>boolean value indicating whether or not command can be executed</returns>
		protected virtual bool AddCommand_CanExecute(object parameter)
		{
			return true;
		}

		/// <summary>
		/// Determines the logic of the actual command execution
		/// </summary>
		/// <remarks>
		/// If a derived class does not specify this method it means tha the command does not
		/// produce any action
		/// </remarks>
		/// <param name="parameter">parameter associated with this command (same as command)</param>
		protected virtual object AddCommand_Execute(object parameter)
		{
			Condition added = null;
			// With no conditions yet, a default one is built from the metadata and refs provider
			// four parent levels up; every one of those parents must be set or this throws.
			if (Conditions.ViewModels.Count() == 0)
			{
				ConditionalFormatAddDefaultConditionArgs t = new ConditionalFormatAddDefaultConditionArgs(ParentViewModel.ParentViewModel.Model.Metadata, ParentViewModel.ParentViewModel.ParentViewModel.ParentViewModel.Model.UALRefsProvider);
				added = (Model as ConditionalFormat).AddDefaultCondition(t);
			}
			else
			{
				// Otherwise the last condition is cloned, so a new row starts as a copy of the
				// most recent one rather than blank.
				added = (Condition)(Conditions.ViewModels.LastOrDefault().Model as XmlAble).Clone();
				(Model as ConditionalFormat).Conditions.Add(added);
			}
			// Relies on the conditions view model having already picked up the added model; if no
			// view model matches, FirstOrDefault returns null and this throws.
			Conditions.ViewModels.FirstOrDefault((cvm) => cvm.Model == added).UalExpressionViewModel.ReloadContext();
			return added;
		}

		/// <summary>
		/// Gets the saveCommand objects to save
		/// </summary>
		public GenericCommand SaveCommand {
            get
            {
                if (_saveCommand is null) _saveCommand = new GenericCommand(null, new GenericArgReturnCallback<object, object>(SaveCommand_Execute), SaveCommand_CanExecute);
                return _saveCommand;
            }
        }

		/// <summary>
		/// Determines the logic whether or not the SaveCommand is executable.
		/// </summary>
		/// <remarks>
		/// If a derived class does not specify this method, its base method will be executed.
		/// this.GetType() may be used to determine this situation (if it is necessary to be identified in 
		/// this method). 
		/// </remarks>
		/// <param name="parameter">params associated with this command (same as command)</param>
		/// <returns>boolean value indicating whether or not command can be executed</returns>
		public override bool SaveCommand_CanExecute(object parameter)
		{
			// The Conditions getter creates the view model on demand, so in practice only a
			// missing model disables saving.
			return Model != (VisualFormat)null && Conditions != null;
		}

		/// <summary>
		/// Determines the logic of the actual command execution
		/// </summary>
		/// <remarks>
		/// If a derived class does not specify this method it means tha the command does not
		/// produce any action
		/// </remarks>
		/// <param name="parameter">params associated with this command (same as command)</param>
		public override object SaveCommand_Execute(object parameter)
		{
			// The base format is saved before each condition, so conditions are saved against an
			// already updated parent format.
			base.SaveCommand_Execute(null);
			foreach (ConditionVM item in Conditions.ViewModels) item.Save();
			return null;
		}

		#endregion
	}
}
