/*
 * Plain holders for axis data: one keeps a list of axis column names, and the other ties a name to
 * a measures table schema and a dimensions table schema. Neither class checks or copies what it is
 * given.
 */
using Prism.Libraries.QuestionComposition.Databases;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    public class AxesDimensionsInfoValues
    {
        /// <summary>
        /// Created empty in the constructor, so AxisColumns is not null until a caller sets it to
        /// null.
        /// </summary>
        private List<string> axisColumns;
        public AxesDimensionsInfoValues()
        {
            axisColumns = new List<string>();
        }

        public List<string> AxisColumns
        {
            get { return axisColumns; }
            // Stores the given list itself, so later changes the caller makes to that list show up
            // here.
            set { axisColumns = value; }
        }
    }

    public class AxesInfoValues
    {
        string name;
        ITableSchema measuresInfoTableSchema;
        ITableSchema dimensionsInfoTableSchema;

        /// <summary>
        /// Leaves the name and both schemas null until the properties are set.
        /// </summary>
        public AxesInfoValues()
        {
        }

        public AxesInfoValues(string name, ITableSchema measuresInfoTableSchema, ITableSchema dimensionsInfoTableSchema)
            : this()
        {
            this.name = name;
            this.measuresInfoTableSchema = measuresInfoTableSchema;
            this.dimensionsInfoTableSchema = dimensionsInfoTableSchema;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public ITableSchema MeasuresInfoTableSchema
        {
            get { return measuresInfoTableSchema; }
            set { measuresInfoTableSchema = value; }
        }

        public ITableSchema DimensionsInfoTableSchema
        {
            get { return dimensionsInfoTableSchema; }
            set { dimensionsInfoTableSchema = value; }
        }
    }
}
