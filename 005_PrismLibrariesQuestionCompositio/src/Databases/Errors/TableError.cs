/*
 * Represents a database error tied to one table cell, keeping a column, a row and a message that
 * the constructor sets once and the properties only read.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Errors
{
  public class TableError : DatabaseError
  {
    private int row;
    private int column;
    private string message;

    /// <summary>
    /// Note that column comes before row here.
    /// </summary>
    public TableError(int column,int row,string message)
    {
      this.column = column;
      this.row = row;
      this.message = message;
    }

    public int Column
    {
      get
      { return this.column;}
    }

    public int Row
    {
      get
      {return this.row; }
    }

    public string Message
    {
      get { return this.message; }
    }


  }
}
