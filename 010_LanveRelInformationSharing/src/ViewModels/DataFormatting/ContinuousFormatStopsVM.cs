/*
 * Keeps the ordered list of stop view models for a continuous format and creates the right stop
 * type for the value type. MinViewModel and MaxViewModel are the first and last stops by position,
 * and change notifications for them are raised whenever a list is attached or the attached list
 * changes, so bindings to the ends stay current. The two concrete stop classes, for Color and
 * double values, only forward their constructor arguments to the generic stop base.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
	public class ContinuousFormatStopsVM<TValue> : ViewModelCollection<Environment, ContinuousFormatStop<TValue>, ContinuousFormatStopVM<TValue>>
	{
		public ContinuousFormatStopsVM()
		{
		}

		public ContinuousFormatStopsVM(ContinuousFormatVM<TValue> parentViewModel)
			: this()
		{
			ParentViewModel = parentViewModel;
		}

		public ContinuousFormatStopsVM(BindableCollection<ContinuousFormatStop<TValue>> model)
			: base(model)
		{
		}

		public ContinuousFormatStopsVM(BindableCollection<ContinuousFormatStop<TValue>> model, ContinuousFormatVM<TValue> parentViewModel)
			: this()
		{
			ParentViewModel = parentViewModel;
			AttachModel(model);
		}

		public ContinuousFormatStopsVM(BindableCollection<ContinuousFormatStop<TValue>> model, Environment env)
			: base(env, model)
		{
		}

		/// <summary>
		/// Passes a null model to the environment constructor, then attaches through the override
		/// below, which also raises the end-stop notifications.
		/// </summary>
		public ContinuousFormatStopsVM(BindableCollection<ContinuousFormatStop<TValue>> model, Environment env, ContinuousFormatVM<TValue> parentViewModel)
			: this(null, env)
		{
			ParentViewModel = parentViewModel;
			AttachModel(model);
		}

		/// <summary>
		/// These go by position, not by Value: for stops stored as 10 then 0, MinViewModel is the
		/// 10 stop. An empty list gives null for both, and a single stop is both.
		/// </summary>
		public ContinuousFormatStopVM<TValue> MinViewModel { get { if (ViewModels == null) return null; return ViewModels.FirstOrDefault(); } }
		public ContinuousFormatStopVM<TValue> MaxViewModel { get { if (ViewModels == null) return null; return ViewModels.LastOrDefault(); } }

		private ContinuousFormatVM<TValue> _parentViewModel;
		public ContinuousFormatVM<TValue> ParentViewModel
		{
       		get { return _parentViewModel; }
       		set { UpdateOnChangeAndRaise(ref _parentViewModel, value); }
   		}

		public override void AttachModel(BindableCollection<ContinuousFormatStop<TValue>> model)
		{
			base.AttachModel(model);
			RaisePropertiesChanged("MinViewModel", "MaxViewModel");
		}

		/// <summary>
		/// Raised after the base handler runs, so bindings to the ends re-read them after any add,
		/// remove or move in the model list.
		/// </summary>
		protected override void model_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			base.model_CollectionChanged(sender, e);
			RaisePropertiesChanged("MinViewModel", "MaxViewModel");
		}

		protected override ContinuousFormatStopVM<TValue> GetNewInstance(ContinuousFormatStop<TValue> model, Environment env)
		{
			// TValue is fixed per instance, so the casts of the model and of this to the Color or
			// double form succeed in the matching branch; for any other value type no stop view
			// model is made and null is returned.
			if (typeof(TValue) == typeof(Color))
				return new ContinuousFormatColorStopVM(model as ContinuousFormatStop<Color>, env, this as ContinuousFormatStopsVM<Color>) as ContinuousFormatStopVM<TValue>;
			else if (typeof(TValue) == typeof(double))
				return new ContinuousFormatDoubleStopVM(model as ContinuousFormatStop<double>, env, this as ContinuousFormatStopsVM<double>) as ContinuousFormatStopVM<TValue>;
			else
				return null;
		}
	}

	public class ContinuousFormatColorStopVM : ContinuousFormatStopVM<Color>
	{
		public ContinuousFormatColorStopVM()
		{
		}

		public ContinuousFormatColorStopVM(ContinuousFormatStopsVM<Color> parentViewModel)
			: base(parentViewModel)
		{
		}

		public ContinuousFormatColorStopVM(ContinuousFormatStop<Color> model)
			: base(model)
		{
		}

		public ContinuousFormatColorStopVM(ContinuousFormatStop<Color> model, ContinuousFormatStopsVM<Color> parentViewModel)
			: base(model, parentViewModel)
		{
		}

		public ContinuousFormatColorStopVM(ContinuousFormatStop<Color> model, Environment env)
			: base(model, env)
		{
		}

		public ContinuousFormatColorStopVM(ContinuousFormatStop<Color> model, Environment env, ContinuousFormatStopsVM<Color> parentViewModel)
			: base(model, env, parentViewModel)
		{
		}
	}

	public class ContinuousFormatDoubleStopVM : ContinuousFormatStopVM<double>
	{
		public ContinuousFormatDoubleStopVM()
		{
		}

		public ContinuousFormatDoubleStopVM(ContinuousFormatStopsVM<double> parentViewModel)
			: base(parentViewModel)
		{
		}

		public ContinuousFormatDoubleStopVM(ContinuousFormatStop<double> model)
			: base(model)
		{
		}

		public ContinuousFormatDoubleStopVM(ContinuousFormatStop<double> model, ContinuousFormatStopsVM<double> parentViewModel)
			: base(model, parentViewModel)
		{
		}

		public ContinuousFormatDoubleStopVM(ContinuousFormatStop<double> model, Environment env)
			: base(model, env)
		{
		}

		public ContinuousFormatDoubleStopVM(ContinuousFormatStop<double> model, Environment env, ContinuousFormatStopsVM<double> parentViewModel)
			: base(model, env, parentViewModel)
		{
		}
	}
}
