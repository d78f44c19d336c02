namespace Prism.Libraries.QuestionComposition.Data {
  public partial class DataSourceRelationship {
    /// <summary>
    /// Name of the source on the first side of the link.
    /// </summary>
    public string FirstDataSource {
      get { return this.firstDataSource; }
      set { this.firstDataSource = value; }
    }

    /// <summary>
    /// Name of the source on the second side of the link.
    /// </summary>
    public string SecondDataSource {
      get { return this.secondDataSource; }
      set { this.secondDataSource = value; }
    }
  }
}
