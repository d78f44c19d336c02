using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

namespace Prism.Runtime.Common.Office.Excel.Automation
{
  /// <summary>
  /// Late-bound wrapper around the Excel.Application COM object; every member goes through
  /// reflection on the underlying object, so there is no compile-time check of member names or
  /// argument counts.
  /// </summary>
  public class ExcelApplication : ExcelComObjectWrapper
  {
    #region Constructors

    /// <summary>Retrieval of an already running instance of Excel is currently
    /// disabled.</summary>
    /// <param name="instanceMustBeVisible">If true, will return null if Excel is running,
    /// but not Visible.</param>
    /// <returns>Always null.</returns>
    public static ExcelApplication GetRunningInstance(bool instanceMustBeVisible)
    {
      return null;
    }
    /// <summary>Attempts to find a running instance of Excel that has the designated
    /// file opened.</summary>
    /// <param name="fileName">Must be a fully qualified path.</param>
    public static ExcelApplication GetRunningInstance(string fileName)
    {
      if ( fileName == null )
        throw new ArgumentNullException("fileName");

      // Because the parameterless lookup always returns null, this overload returns null for every
      // file name at present.
      ExcelApplication runApp = GetRunningInstance(false);
      if ( runApp == null )
        return null;

      bool isFileOpen = false;
      using ( ExcelWorkbookCollection books = runApp.Workbooks )
      {
        // Paths are compared case-insensitively by lowering both sides, so the caller must pass
        // the same full path form Excel reports in FullName.
        string testName = fileName.ToLower();
        // Stops at the first match; each workbook wrapper is disposed right after its name is read
        // so no COM references pile up.
        for ( int i = 0 ; i < books.Count && !isFileOpen; i++ )
        {
          using ( ExcelWorkbook workbook = books[i] )
          {
            isFileOpen = (testName == workbook.FullName.ToLower());
          }
        }
      }

      // The instance is released here only when the file was not found; on a match the caller owns
      // the returned reference and must release it.
      if ( !isFileOpen )
      {
        runApp.Release();
        runApp = null;
      }

      return runApp;
    }
    /// <summary>Attempts to retrieves a reference to an already running instance
    /// of Excel.</summary>
    /// <returns>A reference to a running Excel instance if one exists, otherwise null.</returns>
    public static ExcelApplication GetRunningInstance()
    {
      return GetRunningInstance(false);
    }

    /// <summary>Returns whether there is a running instance of Excel, regardless
    /// of whether it is visible.</summary>
    /// <returns>Whether there is a running instance of Excel.</returns>
    public static bool HasRunningInstance()
    {
      // A found instance is released at once because only its existence matters to the caller.
      ExcelApplication app = GetRunningInstance(false);
      if ( app != null )
      {
        app.Release();
        return true;
      }
      else
        return false;
    }
    /// <summary>Checking for a running instance of Excel with a given file open
    /// is currently disabled.</summary>
    /// <param name="fileName">Must be in the form C:\bla\blah\blah.xls</param>
    /// <returns>Always false.</returns>
    public static bool HasRunningInstance(string fileName)
    {
      return false;
    }

    #region Constructors
    /// <summary>Initializes a new instance of the ExcelApplication
    /// class without arguments.</summary>
    /// <exception cref="COMException">HRESULT returns.</exception>
    public ExcelApplication()
      : base("Excel.Application")
    {
      // The newly created application is told to quit inside its own constructor, so a wrapper
      // built this way refers to an application that has already been asked to shut down.
      comObject.GetType().InvokeMember("Quit",
        BindingFlags.InvokeMethod,
        null, comObject, new object[] { });
    }

    /// <summary>Initializes a new instance of the ExcelApplication
    /// class from a com object.</summary>
    /// <param name="comObject">Excel Application com object.</param>
    internal ExcelApplication(object comObject)
      : base(comObject)
    {
    }
    #endregion
    #endregion

    #region Methods
    /// <summary>Opens an existing workbook.</summary>
    /// <param name="fileName">Path of the Excel workbook to open.</param>
    /// <returns> A reference to the opened Excel.Workbook object.</returns>
    public ExcelWorkbook OpenWorkbook( string fileName )
    {
      ExcelWorkbook robook;
      // The collection wrapper is disposed after Open; the returned workbook is a separate COM
      // reference that the caller must dispose.
      using ( ExcelWorkbookCollection wbcoll = this.Workbooks)
        robook = wbcoll.Open(fileName);

      return robook;
    }

    /// <summary>Opens an existing workbook.</summary>
    /// <param name="fileName">Path of the Excel workbook to open.</param>
    /// <param name="password">A string that represents the password for the workbook.</param>
    public ExcelWorkbook OpenWorkbook( string fileName, string password )
    {
      ExcelWorkbook robook;
      using ( ExcelWorkbookCollection wbcoll = this.Workbooks)
        robook = wbcoll.Open(fileName, password);

      return robook;
    }

    /// <summary>Opens an existing workbook.</summary>
    /// <param name="fileName">Path of the Excel workbook to open.</param>
    /// <param name="readOnly">Specifies whether to bw opened in a readonly format</param>
    public ExcelWorkbook OpenWorkbook( string fileName, bool readOnly )
    {
      ExcelWorkbook robook;
      using (ExcelWorkbookCollection wbcoll = this.Workbooks)
        robook = wbcoll.Open(fileName, readOnly);

      return robook;
    }

    /// <summary>Opens an existing workbook.</summary>
    /// <param name="fileName">Path of the Excel workbook to open.</param>
    /// <param name="password">A string that represents the password for the workbook.</param>
    /// <param name="readOnly">Specifies whether to bw opened in a readonly format</param>
    public ExcelWorkbook OpenWorkbook( string fileName, string password, bool readOnly )
    {
      ExcelWorkbook robook;
      using ( ExcelWorkbookCollection wbcoll = this.Workbooks)
        robook = wbcoll.Open(fileName, password, readOnly);

      return robook;
    }
    #endregion

    #region Properties
    /// <summary>Gets a WorkbookCollection object representing all the open
    /// workbooks in this Excel application instance.</summary>
    public ExcelWorkbookCollection Workbooks
    {
      get 
      { 
        // Each read creates a new wrapper holding a fresh COM reference, so callers should dispose
        // it, as the lookup above does with a using block.
        return new ExcelWorkbookCollection(GetProperty("Workbooks", null));
      }
    }

    /// <summary>Gets a cell->cell range object representing the selection in the active
    /// sheet, regardless of what sheet is active in the workbook.</summary>
    public ExcelRange Selection
    {
      get 
      {
        return new ExcelRange(GetProperty("Selection"));
      }
    }
    

    /// <summary>Gets a worksheet object representing the currently active spreadsheet
    /// in this instance of Excel.</summary>
    public ExcelWorksheet ActiveSheet
    {
      get 
      { 
        return new ExcelWorksheet(GetProperty("ActiveSheet"));
      }
    }
    #endregion
    #region Visible
    /// <summary>Gets or sets whether this Excel instance is visible.</summary>
    public bool Visible
    {
      get 
      {
        // The cast assumes Excel returns a boxed bool; any other type throws InvalidCastException.
        return (bool)GetProperty("Visible");
      }
      set  
      {
        SetProperty("Visible", value); 
      }
    }
    #endregion
  }
}
