namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// A value mask with a category and an editable caption; GetValue maps one string to another,
	/// and Clone returns an object.
	/// </summary>
	public interface IValueMask
	{
		MaskCategory Category
		{
			get;
		}

		string Caption
		{
			get;
			set;
		}

		string GetValue(string value);

		object Clone();
	}
}
