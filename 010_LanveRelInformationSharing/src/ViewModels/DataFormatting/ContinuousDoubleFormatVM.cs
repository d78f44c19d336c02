/*
 * Supplies the concrete numeric-valued continuous format view model; every constructor only passes
 * its arguments to ContinuousFormatVM<double>, so all behaviour lives there.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex.ViewModels;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
	/// <summary>
	/// The parent type is the double-and-color view model, which creates this child on first read
	/// with no model and itself as parent.
	/// </summary>
	public class ContinuousDoubleFormatVM : ContinuousFormatVM<double>
	{
		public ContinuousDoubleFormatVM()
		{
		}
		
		public ContinuousDoubleFormatVM(ContinuousDoubleAndColorFormatVM parentViewModel)
			: base(parentViewModel)
		{
		}

		public ContinuousDoubleFormatVM(ContinuousDoubleFormat model)
			: base(model)
		{
		}

		public ContinuousDoubleFormatVM(ContinuousDoubleFormat model, ContinuousDoubleAndColorFormatVM parentViewModel)
			: base(model, parentViewModel)
		{
		}

		public ContinuousDoubleFormatVM(ContinuousDoubleFormat model, Environment env)
			: base(model, env)
		{
		}

		public ContinuousDoubleFormatVM(ContinuousDoubleFormat model, Environment env, ContinuousDoubleAndColorFormatVM parentViewModel)
			: base(model, env, parentViewModel)
		{
		}
	}
}
