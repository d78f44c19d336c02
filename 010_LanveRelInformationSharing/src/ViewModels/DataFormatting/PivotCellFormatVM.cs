namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
	using LanveRel.InformationSourceManager.DataFormatting;
	using Prism.Runtime.AES.Host;

	/// <summary>
	/// Represents a view model for formatting and highlights on pivot cells (formatting engine).
	/// </summary>
	public class PivotCellFormatVM : ConditionalFormatVM
	{
		/// <summary>Initializes a new instance of the PivotCellFormatVM class.</summary>
		public PivotCellFormatVM()
		{
		}

		/// <summary>
		/// Only binds the parent; the PivotCellFormat model has to be attached afterwards.
		/// </summary>
		public PivotCellFormatVM(VisualFormatCollectionVM parentViewModel)
			: base(parentViewModel)
		{
		}

		/// <summary>Initializes a new instance of the PivotCellFormatVM class along with specified title, visual format model, parent view model and environment.</summary>
		/// <param name="model"> The Model object (VisualFormat).</param>
		public PivotCellFormatVM(PivotCellFormat model)
			: base(model)
		{
		}

		/// <summary>Initializes a new instance of the PivotCellFormatVM class along with specified title, visual format model, parent view model and environment.</summary>
		/// <param name="model"> The Model object (VisualFormat).</param>
		/// <param name="parentViewModel"> The parent view model of this view model (MVVM). Can be null.</param>
		public PivotCellFormatVM(PivotCellFormat model, VisualFormatCollectionVM parentViewModel)
			: base(model, parentViewModel)
		{
		}

		/// <summary>Initializes a new instance of the PivotCellFormatVM class along with specified title, visual format model, parent view model and environment.</summary>
		/// <param name="model"> The Model object (VisualFormat).</param>
		public PivotCellFormatVM(PivotCellFormat model, Environment env)
			: base(model, env)
		{
		}

		/// <summary>Initializes a new instance of the PivotCellFormatVM class along with specified title, visual format model, parent view model and environment.</summary>
		/// <param name="model"> The Model object (VisualFormat).</param>
		/// <param name="parentViewModel"> The parent view model of this view model (MVVM). Can be null.</param>
		public PivotCellFormatVM(PivotCellFormat model, Environment env, VisualFormatCollectionVM parentViewModel)
			: base(model, env, parentViewModel)
		{
		}
	}
}
