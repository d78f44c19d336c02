/*
 * Holds a database, its server and a metadata definition as one settable bundle for a database
 * view. The class does no checking, and all three start null.
 */
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;

namespace LanveRel.InformationSourceWizard.Views.Database
{
  public class DatabaseViewArgs
  {
    private IDatabase db;
    private IDatabaseServer dbServer;
    private MetaDataDefinition mdd;

    public DatabaseViewArgs() { } 
    public IDatabase DB { get { return db; } set { db = value; } }
    public IDatabaseServer DBServer { get { return dbServer; } set { dbServer = value; } }

    public MetaDataDefinition MDD
    {
      get { return mdd; }
      set { mdd = value; }
    }

  }
}
