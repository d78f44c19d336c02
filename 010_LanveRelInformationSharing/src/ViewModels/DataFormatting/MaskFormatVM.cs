/*
 * Provides the base for mask-style formats that preview a sample value of type T, plus a small
 * bindable pair of format and value strings. Derived classes must give the mask string and can
 * override the formatted previews, which are empty here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
	public class MaskTupleVM : BindableObject
	{
		/// <summary>
		/// The base constructor ties this pair to the dispatcher thread context.
		/// </summary>
		public MaskTupleVM(string format, string value)
			: base(Prism.Runtime.Base.ObjectModel.ThreadContextType.Dispatcher)
		{
			Format = format;
			Value = value;
		}

		private string _format;
		public string Format
		{
            get { return _format; }
            set { UpdateOnChangeAndRaise(ref _format, value); }
        }

        private string _value;
        public string Value
		{
            get { return _value; }
            set { UpdateOnChangeAndRaise(ref _value, value); }
        }
	}
	
	public abstract class MaskFormatVM<T> : VisualFormatVM
	{
		public MaskFormatVM()
		{
		}

		public MaskFormatVM(VisualFormatCollectionVM parentViewModel)
		{
			ParentViewModel = parentViewModel;
		}

		public MaskFormatVM(MaskFormat model)
			: base(model)
		{
		}

		/// <summary>
		/// The model is passed to the base and then attached again once the parent is set.
		/// </summary>
		public MaskFormatVM(MaskFormat model, VisualFormatCollectionVM parentViewModel)
			: base(model)
		{
			ParentViewModel = parentViewModel;
			AttachModel(model);
		}

		public MaskFormatVM(MaskFormat model, Environment env)
			: base(model, env)
		{
		}

		public MaskFormatVM(MaskFormat model, Environment env, VisualFormatCollectionVM parentViewModel)
			: base(null, env)
		{
			ParentViewModel = parentViewModel;
			AttachModel(model);
		}

		private VisualFormatCollectionVM _parentViewModel;

		public virtual string FormattedSampleValue
		{
			get
			{
				return string.Empty;
			}
		}

		public virtual string FormattedSampleSpecialValue
		{
			get
			{
				return string.Empty;
			}
		}

		public abstract string MaskString { get; }

		private T _sampleValue;
		public virtual T SampleValue
		{
			get { return _sampleValue; }
			set { UpdateOnChangeAndRaise(ref _sampleValue, value); }
		}

		private T _sampleSpecialValue;
		public virtual T SampleSpecialValue
		{
			get { return _sampleSpecialValue; }
			// Unlike SampleValue, setting this raises no change notification, so bindings are not
			// told of the new value.
			set { _sampleSpecialValue = value; }
		}
	}
}
