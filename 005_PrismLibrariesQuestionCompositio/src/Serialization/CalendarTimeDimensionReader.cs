/*
 * Reads calendar time dimensions exactly as the base dimension reader does, except that the object
 * it creates is a CalendarTimeDimension tied to the session's cached data source for the
 * configured name.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;

using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class CalendarTimeDimensionReader : DimensionReader
	{
		protected override Dimension CreateDimensionObject(LevelReadOnlyCollection levels, string uniqueName, MetaDataDimension metadata)
		{
			DataSource dataSource = this.session.Cache.GetDataSource(this.dataSourceName);
			return new CalendarTimeDimension(dataSource, levels, uniqueName, metadata);
		}

		public CalendarTimeDimensionReader(UalSession session, string dataSourceName) : base(session, dataSourceName) { }
	}
}
