using System;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
    /// <summary>
    /// Supports reading a serialized AllLevel.
    /// </summary>
    public class AllLevelReader : LevelReader
    {
        protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
        {
            string uniqueName = startElementAttributes["UniqueName"];

            Data.ILevel level = null;
            // A level found in the context is returned at once. A level found in the cache is
            // returned at once only for a full definition. A bare reference falls through to the
            // lookup by parent dimension, which is null for a reference.
            if (context != null && context.ContainsLevel(dataSourceName, uniqueName))
            {
                level = context.GetLevel(dataSourceName, uniqueName);

                if (level != null)
                    return level;
            }

            if (session.Cache.HasLevel(dataSourceName, uniqueName))
            {
                level = session.Cache.GetLevel(dataSourceName, uniqueName);

                if (context != null)
                    context.AddLevel(level);

                if (startElementAttributes["ParentDimensionUniqueName"] != null)
                    return level;
            }

            string parentDimensionUniqueName = startElementAttributes["ParentDimensionUniqueName"];
            long ordinal = Convert.ToInt64(startElementAttributes["Ordinal"]);

            Data.IDimension dimension = session.Cache.GetDimension(dataSourceName, parentDimensionUniqueName);

            // A new AllLevel is created only if neither the context nor the cache had one, and it
            // is added to the dimension only once.
            if (level == null)
            {
                level = new Data.AllLevel(dimension, ordinal);

                if (!dimension.Levels.Contains(level))
                    dimension.Levels.Add(level);
            }

            if (context != null)
                context.AddLevel(level);

            return level;
        }

        public AllLevelReader(UalSession session, string dataSourceName) : base(session, dataSourceName)
        {
        }
    }
}
