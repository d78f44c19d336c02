/*
 * Base classes for view models tied to an environment and, further down, to a BindableCollection
 * model. ViewModelBase holds the environment and raises change notifications for it and for
 * IsLoaded. The three-type collection keeps a list of item view models in step with the model
 * through CollectionChanged, and the selectable subclass carries one selected item across model
 * swaps. AttachModel is overridden down the chain, so each derived level wraps the base call with
 * its own unhook, rebuild or reselect steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using System.Windows;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Dravovex.ViewModels
{
   public abstract class ViewModelBase<TEnvironment> : XmlAble, ICommandHierarchyMember
      where TEnvironment : Environment
   {
      protected ViewModelBase(TEnvironment env)
      {
         // This calls the virtual AttachEnvironment, so a derived override runs before the derived
         // constructor body has run.
         AttachEnvironment(env, true);
      }

      protected ViewModelBase()
      {
      }

      public void AttachEnvironment(TEnvironment env)
      {
         AttachEnvironment(env, true);
      }

      /// <summary>
      /// Attaching also binds the owning thread to the environment unless attachOwningThread is
      /// false; a null environment clears Environment without touching the owning thread.
      /// </summary>
      public virtual void AttachEnvironment(TEnvironment env, bool attachOwningThread = true)
      {
         Environment = env;
         if (attachOwningThread && env != null)
         {
            base.SetOwningThread(env);
         }
      }

      public object View
      {
         get;
         set;
      }

      private TEnvironment _env;

      public virtual bool IsLoaded
      {
         get
         {
            return Environment != null;
         }
      }

      public TEnvironment Environment
      {
         get
         {
            return _env;
         }
         private set
         {
            // Assigning the same reference raises nothing. Any change raises both Environment and
            // IsLoaded, because IsLoaded is computed from it.
            if (value == _env) return;
            _env = value;
            RaisePropertyChanged("Environment");
            RaisePropertyChanged("IsLoaded");
         }
      }

      #region ICommandHierarchyMember Members

      public virtual void HandleCommandBeforeExecution(GenericCommandBeforeExecutionArgs e)
      {
      }

      public virtual void HandleCommandExecuted(GenericCommandExecutedArgs e)
      {
      }

      /// <summary>
      /// Returning null puts the view model at the root of the command hierarchy unless a subclass
      /// overrides Parent.
      /// </summary>
      public virtual ICommandHierarchyMember Parent
      {
         get
         {
            return null;
         }
      }

      #endregion
   }
   
   public class ViewModelCollection<TEnvironment, TModel> : ViewModelBase<TEnvironment> where TEnvironment : Environment
   {
      public ViewModelCollection()
      {
      }

      public ViewModelCollection(BindableCollection<TModel> model)
      {
         AttachModel(model);
      }
      
      public ViewModelCollection(TEnvironment env, BindableCollection<TModel> model) : base(env)
      {
         AttachModel(model);
      }
      
      public override bool IsLoaded
      {
         get
         {
            // Loaded requires both an environment and a model, which is why both the Environment
            // and Model setters raise IsLoaded.
            return base.IsLoaded && Model != null;
         }
      }
      
      private BindableCollection<TModel> _model;

      public BindableCollection<TModel> Model
      {
         get 
         { 
            return _model; 
         }
         set
         {
            base.UpdateOnChangeAndRaise(ref _model, value, new List<string> { "Model", "IsLoaded" });
         }
      }
      
      public virtual void AttachModel(BindableCollection<TModel> model)
      {
         Model = model;
      }

      public override string ToString()
      {
         return Model == null ? "null model (" + GetType().Name + ")" : Model + " (" + GetType().Name + ")";
      }
   }

   public abstract class ViewModelCollection<TEnvironment, TModel, TViewModel> : ViewModelCollection<TEnvironment, TModel>
      where TEnvironment : Environment
      where TViewModel : ViewModel<TEnvironment, TModel>
   {
      public ViewModelCollection() 
      {
      }

      public ViewModelCollection(BindableCollection<TModel> model) : base(model)
      {
      }
      
      public ViewModelCollection(TEnvironment env, BindableCollection<TModel> model) : base(env, model)
      {
      }

      private BindableCollection<TViewModel> _viewModels;

      public virtual BindableCollection<TViewModel> ViewModels
      {
         get 
         { 
            return _viewModels; 
         }
         set
         {
            base.UpdateOnChangeAndRaise(ref _viewModels, value, "ViewModels");
         }
      }

      /// <summary>
      /// A ViewModels list that was never created counts as empty. IsEmpty is raised again after
      /// every model collection change.
      /// </summary>
      public bool IsEmpty
      {
         get
         {
            return this.ViewModels == null || this.ViewModels.IsEmpty;
         }
      }
      
      private void Register()
      {
         Register(Model);
      }

      private void Register(BindableCollection<TModel> model)
      {
         if (model == null)
            return;

         model.CollectionChanged += model_CollectionChanged;
      }

      private void Unregister()
      {
         Unregister(Model);
      }

      private void Unregister(BindableCollection<TModel> model)
      {
         if (model == null)
            return;

         model.CollectionChanged -= model_CollectionChanged;
      }

      /// <summary>
      /// Swaps the model and rebuilds the item view models. The old model is unhooked, ViewModels
      /// is created once and then cleared, GetNewInstance makes one view model per item using the
      /// current environment, and only then is the new model hooked. Re-attaching the same instance
      /// returns at once without rebuilding. A null model leaves an empty list and no handler
      /// attached.
      /// </summary>
      public override void AttachModel(BindableCollection<TModel> model)
      {
         if (Model == model)
         {
            return;
         }
         // This must run before base.AttachModel replaces Model, because it unhooks whatever Model
         // holds at that moment.
         Unregister();
         base.AttachModel(model);
         if (ViewModels == null)
         {
            ViewModels = new BindableCollection<TViewModel>();
         }
         ViewModels.Clear();
         if (model == null)
         {
            return;
         }
         model.ForEach(m => ViewModels.Add(GetNewInstance(m, Environment)));
         Register();
      }
      
      /// <summary>
      /// Creates one item view model; it is called when a model is attached and for each added or
      /// replacing item.
      /// </summary>
      protected abstract TViewModel GetNewInstance(TModel model, TEnvironment env);

      #region Collection manipulation

      /// <summary>
      /// Items that an existing view model already represents (by Equals) are skipped, so nothing
      /// is duplicated. New view models go at the end, whatever their index in the model.
      /// </summary>
      private void ModelItemsAdded(System.Collections.IList items)
      {
         foreach (TModel item in items)
         {
            if (!ViewModels.Any(vm => vm.Model.Equals(item)))
            {
               ViewModels.Add(GetNewInstance(item, Environment));
            }
         }
      }

      /// <summary>
      /// For each removed item, drops the first view model whose Model equals it; items with no
      /// view model are ignored.
      /// </summary>
      private void ModelItemsRemoved(System.Collections.IList items)
      {
         foreach (TModel item in items)
         {
            if (ViewModels.Any(vm => vm.Model.Equals(item)))
            {
               ViewModels.Remove(ViewModels.First(vm => vm.Model.Equals(item)));
            }
         }
      }

      /// <summary>
      /// Pairs the i-th old item with the i-th new item. The new view model takes the old one's
      /// index, or goes at the end if none matched. For example, replacing item B whose view model
      /// sits at index 2 removes that view model and inserts the new one at 2.
      /// </summary>
      private void ModelItemsReplaced(System.Collections.IList oldItems, System.Collections.IList newItems)
      {
         for (int i = 0; i < oldItems.Count; i++)
         {
            int index = -1;
            TViewModel vm = this.ViewModels.FirstOrDefault(vm_ => vm_.Model.Equals(oldItems[i]));
            if (vm != null)
            {
               index = this.ViewModels.IndexOf(vm);
               ViewModels.Remove(vm);
            }
            if (index == -1)
            {
               ViewModels.Add(GetNewInstance((TModel)newItems[i], Environment));
            }
            else
            {
               ViewModels.Insert(index, GetNewInstance((TModel)newItems[i], Environment));
            }
         }
      }

      /// <summary>
      /// The model's indices are used directly, so this depends on ViewModels being in the same
      /// order as the model.
      /// </summary>
      private void ModelItemsMoved(int oldIndex, int newIndex)
      {
         ViewModels.Move(oldIndex, newIndex);
      }

      private void ModelItemsReset()
      {
         ViewModels.Clear();
      }

      /// <summary>
      /// Sends each change kind to its handler. A Reset clears ViewModels without rebuilding it
      /// from the model.
      /// </summary>
      protected virtual void model_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
      {
         if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
         {
            ModelItemsAdded(e.NewItems);
         }
         else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
         {
            ModelItemsRemoved(e.OldItems);
         }
         else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
         {
            ModelItemsReplaced(e.OldItems, e.NewItems);
         }
         else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
         {
            ModelItemsMoved(e.OldStartingIndex, e.NewStartingIndex);
         }
         else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
         {
            ViewModels.Clear();
         }
         RaisePropertyChanged("IsEmpty");
      }
      #endregion
   };

   public abstract class SelectableViewModelCollection<TEnvironment, TModel, TViewModel> : ViewModelCollection<TEnvironment, TModel, TViewModel>
      where TEnvironment : Environment
      where TViewModel : ViewModel<TEnvironment, TModel>
   {
      public SelectableViewModelCollection() 
      {
      }

      public SelectableViewModelCollection(BindableCollection<TModel> model) : base(model)
      {
      }
      
      public SelectableViewModelCollection(TEnvironment env, BindableCollection<TModel> model) : base(env, model)
      {
      }

      #region Selection

      private TViewModel _selected = null;

      public virtual TViewModel Selected
      {
         get 
         { 
            return _selected; 
         }
         set
         {
            // Assigning null over null returns early; any other assignment goes through
            // UpdateOnChangeAndRaise for Selected.
            if (value == null && _selected == null) return;
            base.UpdateOnChangeAndRaise(ref _selected, value, "Selected");
         }
      }

      public virtual void Select(TModel model)
      {
         if (this.ViewModels == null)
         {
            Selected = null;
            return;
         }
         // Matches on model equality, so a model without a view model clears the selection, and so
         // does a missing ViewModels list.
         Selected = this.ViewModels.FirstOrDefault(vm => vm.Model.Equals(model));
      }

      /// <summary>
      /// The selection is cleared before the base rebuild. Afterwards it is restored only if that
      /// same view model instance is still in ViewModels, as when the same model is attached again.
      /// Otherwise it becomes the first item, or null if the list is empty.
      /// </summary>
      public override void AttachModel(BindableCollection<TModel> model)
      {
         TViewModel tempSelectedViewModel = Selected;
         Selected = null;
         base.AttachModel(model);
         if (this.ViewModels != null)
         {
            if (this.ViewModels.Contains(tempSelectedViewModel))
            {
               Selected = tempSelectedViewModel;
            }
            else
            {
               Selected = this.ViewModels.FirstOrDefault();
            }
         }
      }
      #endregion
   }
}
