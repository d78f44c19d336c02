/*
 * Gives an Excel 2007 database on top of the Excel 2003 one, reusing its querying while supplying
 * its own connection type, provider name and sample size. GetPreparedConnection builds an
 * Excel2007Connection, which opens nothing until its Workbook is read. That read switches the
 * thread culture to en-US and attaches to an Excel instance already showing the file, or else
 * starts a new one and opens the workbook. Close releases the workbook and application, closing
 * and quitting only what the connection started itself, and restores the thread culture. Most
 * other IDbConnection members throw.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Automation;

namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
  /// <summary>
  /// Makes TableQuery the default query type and binds it to Excel2007TableQueryRunner for
  /// execution.
  /// </summary>
  [DefaultQuery(typeof(TableQuery))]
  [QueryRunner(typeof(TableQuery), typeof(Excel2007TableQueryRunner))]
  public class Excel2007Database : Excel2003Database
  {
    public const string PROVIDER = "Microsoft Excel 2007";

    protected class Excel2007Connection : IExcelConnection
    {
      private string fileName;
      private string password;
      private string tempFileName;
      private ExcelApplication app;
      private ExcelWorkbook workbook;
      private bool validateOnOpen;
      /// <summary>
      /// True only when this connection started Excel itself, so that Close closes the workbook and
      /// quits the application; an instance that was already running is left open.
      /// </summary>
      private bool closeExcelApp;
      private CultureInfo culture;
      /// <summary>
      /// Thread culture saved before the switch to en-US so that Close can put it back; it is
      /// captured again in the Workbook getter just before the switch.
      /// </summary>
      private CultureInfo currentThreadCulture;

      /// <summary>
      /// Reads the Excel install path from the registry and gives null when the value is missing,
      /// is not a string, or when the read throws.
      /// </summary>
      private string GetExcel2007InstallDir()
      {
        try
        {
          return Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\MICROSOFT\OFFICE\12.0\EXCEL\INSTALLROOT", "Path", null) as string; 
        }
        catch
        {
          return null; 
        }
      }

      private void MakeExcel2007DefaultAutomation()
      {
      }

      public Excel2007Connection(string fileName, string password)
      {
        if (fileName == null)
        {
          throw new ArgumentNullException("fileName");
        }
        this.fileName = fileName;
        this.password = password;
        this.workbook = null;
        this.app = null;
        this.culture = CultureInfo.CurrentCulture;
        this.currentThreadCulture = Thread.CurrentThread.CurrentCulture;
      }

      public IWorkbook Workbook
      {
        get
        {
          // Opens only once: later reads return the cached workbook until Close sets app back to
          // null.
          if (this.app == null)
          {                        
            // Excel date/times format correctly                        
            this.currentThreadCulture = Thread.CurrentThread.CurrentCulture;
            // The en-US culture stays on this thread for every later call until Close restores the
            // saved culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            if (ExcelApplication.TryGetRunningInstance(this.fileName, out this.app, out this.workbook))
            {
              this.closeExcelApp = false;
            }
            else
            {
              this.app = new ExcelApplication("Excel.Application");
              this.workbook = this.app.OpenWorkbook(this.fileName, this.password);
              this.closeExcelApp = true;
            }
          }
          return this.workbook;
        }
      }

      public bool ValidateOnOpen
      {
        get { return this.validateOnOpen; }
        set { this.validateOnOpen = value; } 
      }

      public CultureInfo Culture
      {
        get { return this.culture; }
        // A null value is ignored, so the culture captured in the constructor stays in place.
        set { if (value != null) { this.culture = value; } }
      }

      #region IDbConnection Members

      IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
      {
        throw new Exception("The method or operation is not implemented.");
      }

      IDbTransaction IDbConnection.BeginTransaction()
      {
        throw new Exception("The method or operation is not implemented.");
      }

      void IDbConnection.ChangeDatabase(string databaseName)
      {
        throw new Exception("The method or operation is not implemented.");
      }

      /// <summary>
      /// Also works without a prior Workbook read: both references are then null, and the thread
      /// culture is reset to the one saved at construction.
      /// </summary>
      void IDbConnection.Close()
      {
        if (this.workbook != null)
        {
          if (this.closeExcelApp)
          {
            this.workbook.Close();
          }
          this.workbook.Dispose();
          this.workbook = null;
        }
        if (this.app != null)
        {
          if (this.closeExcelApp)
          {
            this.app.Quit();
          }
          this.app.Dispose();
          this.app = null;
        }
        // Restored normal culture
        Thread.CurrentThread.CurrentCulture = this.currentThreadCulture;
      }

      string IDbConnection.ConnectionString
      {
        get
        {
          throw new Exception("The method or operation is not implemented.");
        }
        set
        {
          throw new Exception("The method or operation is not implemented.");
        }
      }

      int IDbConnection.ConnectionTimeout
      {
        get { throw new Exception("The method or operation is not implemented."); }
      }

      IDbCommand IDbConnection.CreateCommand()
      {
        throw new Exception("The method or operation is not implemented.");
      }

      string IDbConnection.Database
      {
        get { throw new Exception("The method or operation is not implemented."); }
      }

      void IDbConnection.Open()
      {
        if (!File.Exists(this.fileName))
        {
          throw new FileNotFoundException(this.fileName);
        }
        // Without ValidateOnOpen, Open only checks that the file exists, and Excel is not touched
        // until Workbook is first read.
        if (this.ValidateOnOpen)
        {
          // Gets instance and validates the file
          IWorkbook validatedWorkbook = this.Workbook;
        }
      }

      ConnectionState IDbConnection.State
      {
        get { throw new Exception("The method or operation is not implemented."); }
      }

      #endregion

      #region IDisposable Members

      /// <summary>
      /// Only disposes wrappers not yet disposed; unlike Close, it neither closes the workbook,
      /// quits Excel nor restores the thread culture.
      /// </summary>
      void IDisposable.Dispose()
      {
        if (this.workbook != null)
        {
          if (!this.workbook.IsDisposed)
          {
            this.workbook.Dispose();
          }
          this.workbook = null;
        }
        if (this.app != null)
        {
          if (!this.app.IsDisposed)
          {
            this.app.Dispose();
          }
          this.app = null;
        }
      }
      #endregion
    }

    /// <summary>
    /// Number of rows this provider samples, overriding the base property.
    /// </summary>
    protected override int SampleRowCount
    {
      get { return 10; }
    }

    public Excel2007Database(FileConnectionProperties cp)
      : this(cp.Path, cp.Password)
    {
    }

    /// <summary>
    /// The server and user arguments are not used; only the file name and password reach the base
    /// constructor.
    /// </summary>
    public Excel2007Database(string server, string fileName, string user, string filePassword)
      : this(fileName, filePassword)
    {
    }

    public Excel2007Database(string fileName, string filePassword)
      : base(fileName, filePassword)
    {
    }

    public override string ProviderName
    {
      get { return PROVIDER; }
    }

    public override IDbConnection GetPreparedConnection()
    {
      // Each call returns a new, unopened connection that carries this database's culture; the
      // caller opens it and closes it.
      return new Excel2007Connection(this.fileName, this.filePassword) { Culture = this.Culture };
    }

	  /// <summary>
	  /// Passes the call on to the Excel 2003 implementation unchanged.
	  /// </summary>
	  protected override IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
	  {
		  return base.ExecuteSelectAllQuery(tableSchema, filters, restrictRows);
	  }
  }
}
