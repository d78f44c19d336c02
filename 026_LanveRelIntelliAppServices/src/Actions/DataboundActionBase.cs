/*
 * Base for actions whose parameters must lead to a data source. The static helpers flatten a
 * parameter's resolved set collections into one joined tuple. DrillForDatasource walks the
 * parameters in order and asks the information source manager for the data source of the first
 * widget or tuple that yields one. ValidateAssignment rejects widget values that have no data
 * source. Deserialization reads past a DLINKS element, and serialization writes nothing beyond the
 * base body.
 */
using System.Xml;
using System;
using System.Linq;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Resources;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Actions
{
	/// <summary>
	/// Summary description for DataboundActionBase.
	/// </summary>
	public abstract class DataboundActionBase : ActionBase
	{
    private const System.String _DlinksNode = "DLINKS";
    private const System.String _DlinkNode = "DLINK";
    private const System.String _DlinkKey = "KEY";
    private const System.String _DlinksCountNode = "COUNT";


		#region Constructor

		public DataboundActionBase(Environment env)
			: base(env)
		{
		}

		#endregion
		
    #region static Aggregation Helpers

    /// <summary>
    /// Wraps the joined tuple from BuildTuple in a Tuple-typed IntelliValue bound to the
    /// parameter's environment.
    /// </summary>
    public static IntelliValue BuildTupleValue(IntelliParameter p, JoinBehavior joinBehavior)
    {
      return new IntelliValue(p.Environment, IntelliValueType.Tuple, BuildTuple(p, joinBehavior));
    }

    public static SetCollection BuildTuple(IntelliParameter p, JoinBehavior joinBehavior)
    {
      PrismNullArgumentException.VerifyNotNull(p, "p");

      // Only resolved values that are themselves SetCollection instances are taken, and their sets
      // are concatenated in order; two collections of 2 and 3 sets give one sequence of 5 sets
      // before the join.
      var whole = (from SetCollection sets in p.ResolvedValues.OfType<SetCollection>()
                   select sets).SelectMany<SetCollection, Set>(sets => sets);

      var tuple = new SetCollection(whole);
      var joined = SetTools.Join(tuple, joinBehavior);

      return joined;
    }

    #endregion

    /// <summary>
    /// Scans parameters by index and each parameter's resolved values in order, skipping invalid
    /// parameters and value types other than widget and tuple, and returns the first data source
    /// found. It returns null when nothing matches.
    /// </summary>
    protected DataSourceDocument DrillForDatasource()
    {

      DataSourceDocument ds = null;

      // -- Find the DataSource --
      for (var i = 0; i < Parameters.Count; i++)
      {
        if (Parameters[i].IsValid)
        {
          switch (Parameters[i].ValueType)
          {
            case IntelliValueType.IWidget:
              foreach (IntelliValue widgetVal in Parameters[i].ResolvedValues)
              {
                IWidget widget = widgetVal.ValueAsIWidget(Env, false);
                ds = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(widget);
                if (ds != null)
                {
                  return ds;
                }
              }
              break;
            case IntelliValueType.Tuple:
              foreach (IntelliValue tuple in Parameters[i].ResolvedValues)
              {
                // For a tuple, only the first set's parent data source is looked up, and empty
                // tuples are passed over.
                var set = tuple.ValueAsTuple;
                if (!(set.IsEmpty))
                {
                  ds = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(set[0].ParentDataSource);
                  if (ds != null)
                  {
                    return ds;
                  }
                }
              }
              break;
          }
        }
      }
      return ds;
    }

    public override IntelliValidationResult ValidateAssignment(IntelliParameter param, IntelliValue o)
    {
      // The base checks run first, and a failing base result is returned unchanged.
      var ivr = base.ValidateAssignment(param, o);
      if (!ivr.IsValid)
      {
        return ivr;
      }

      // --- Handle the actual data source requirement --
      if (o.ValueType == IntelliValueType.IWidget)
      {
        var w = o.ValueAsIWidget(Env, true);
        DataSourceDocument ds = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(w);
        if (ds == null)
        {
          return new IntelliValidationResult(false, String.Format(Resources.ParameterValidation.NoDatasourceDefined, w.Title));
        }

      }
      return IntelliValidationResult.ValidResult;
    }


    #region Serialization and Deserialization

    protected override void DeserializeNode(XmlTextReader reader)
		{

      base.DeserializeNode(reader);

      // A DLINKS element is advanced past by two further Read calls, so its content is not kept;
      // SerializeBody writes no such element.
      if (reader.Name.Equals(_DlinksNode))
      {
        reader.Read();
        reader.Read();
      }
		}

		protected override void SerializeBody(XmlTextWriter writer)
		{
      base.SerializeBody(writer);
		}
		#endregion
	}
}
