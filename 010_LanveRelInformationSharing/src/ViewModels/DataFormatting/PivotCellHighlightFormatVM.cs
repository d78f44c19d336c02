namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
	using LanveRel.InformationSourceManager.DataFormatting;
	using Prism.Runtime.AES.Host;

	/// <summary>
	/// Represents a view model for highlights on pivot cells (formatting engine).
	/// </summary>
	public class PivotCellHighlightFormatVM : ConditionalFormatVM
	{
		/// <summary>Initializes a new instance of the PivotCellHighlightFormatVM class.</summary>
		public PivotCellHighlightFormatVM()
		{
		}

		/// <summary>
		/// Only binds the parent; the ConditionalHighlightFormat model has to be attached
		/// afterwards.
		/// </summary>
		public PivotCellHighlightFormatVM(VisualFormatCollectionVM parentViewModel)
			: base(parentViewModel)
		{
		}

		/// <summary>Initializes a new instance of the PivotCellHighlightFormatVM class along with specified title, visual format model, parent view model and environment.</summary>
		/// <param name="model"> The Model object (VisualFormat).</param>
		public PivotCellHighlightFormatVM(ConditionalHighlightFormat model)
			: base(model)
		{
		}

		/// <summary>Initializes a new instance of the PivotCellHighlightFormatVM class along with specified title, visual format model, parent view model and environment.</summary>
		/// <param name="model"> The Model object (VisualFormat).</param>
		/// <param name="parentViewModel"> The parent view model of this view model (MVVM). Can be null.</param>
		public PivotCellHighlightFormatVM(ConditionalHighlightFormat model, VisualFormatCollectionVM parentViewModel)
			: base(model, parentViewModel)
		{
		}

		/// <summary>Initializes a new instance of the PivotCellHighlightFormatVM class along with specified title, visual format model, parent view model and environment.</summary>
		/// <param name="model"> The Model object (VisualFormat).</param>
		public PivotCellHighlightFormatVM(ConditionalHighlightFormat model, Environment env)
			: base(model, env)
		{
		}

		/// <summary>Initializes a new instance of the PivotCellHighlightFormatVM class along with specified title, visual format model, parent view model and environment.</summary>
		/// <param name="model"> The Model object (VisualFormat).</param>
		/// <param name="parentViewModel"> The parent view model of this view model (MVVM). Can be null.</param>
		public PivotCellHighlightFormatVM(ConditionalHighlightFormat model, Environment env, VisualFormatCollectionVM parentViewModel)
			: base(model, env, parentViewModel)
		{
		}
	}
}
