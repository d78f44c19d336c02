using System;
using System.Collections;

using LanveRel.IntelliAppServices.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.WidgetInput
{
	/// <summary>
	/// The <see cref="WidgetInputs"/> class represents the input of a widget at
	/// any time. There is an input for each axis of the widget: Rows, Columns
	/// and Background.
	/// </summary>
	/// <remarks>
	/// For each input there is associated a <see cref="SetCollection"/> some times empty.
	/// This <see cref="SetCollection"/> contains the members involved in the query.
	/// <para>
	/// Each <see cref="AxisInputs"/> has two inputs: the input static and the input dynamic.
	/// The static input represents inputs with a determinate value.
	/// The dynamic input has been pushed by a sructure in the platform.
	/// </para>
	/// </remarks>
	public class WidgetInputs
	{
		#region Static Methods

		/// <summary>
		/// Deserialized a WidgetInputs object from a XmlTextReader.
		/// </summary>
		/// <param name="reader">XmlTextReader which is the source of the serialized data.</param>
        /// <param name = "ssid">Swap Session Id.</param>
        /// <param name="owner">Widget which this WidgetInputs is part of.</param>
		public static WidgetInputs Deserialize(string ssid, IWidget owner, System.Xml.XmlTextReader reader)
		{
            // The reader builds the instance; if the object it produced is not a WidgetInputs, the
            // cast yields null.
            WidgetInputsReader inputReader = new WidgetInputsReader(ssid, owner);
			inputReader.ReadElement(reader);
            return inputReader.ObjectToRead as WidgetInputs;
		}
		
		#endregion	

		#region Members

        AxisInputs oRows;
        AxisInputs oColumns;
        AxisInputs oBackground;

        /// <summary>
        /// Flag combination that chose which of the three axis inputs exist. Any axis not in it
        /// stays null.
        /// </summary>
        PanelType oAxes;
        IWidget oOwner;
		
		#endregion

        #region Events
        #endregion

		#region Constructors

		/// <summary>
		/// Creates this instance from the widget holding inputs and axis configuration.
		/// </summary>
		/// <param name="axes">Axes configuration.</param>
        /// <param name="wgt">Widget owning this WidgetsInputs.</param>
        public WidgetInputs(IWidget wgt, PanelType axes)
		{
            if(wgt == null)
            {
                throw new NullReferenceException("Non null IWidget!");
            }

            oOwner = wgt;
            oAxes = axes;

            // Only Rows, Columns and Background get an input; the Selection and Measures bits are
            // ignored here.
            if((axes & PanelType.Columns) != 0)
            {
			    oColumns = new AxisInputs(PanelType.Columns);
            }

            if((axes & PanelType.Rows) != 0)
            {
			    oRows = new AxisInputs(PanelType.Rows);
            }

            if((axes & PanelType.Background) != 0)
            {
            	oBackground = new AxisInputs(PanelType.Background);
            }
		}

		#endregion
	
        #region Indexer

        /// <summary>
        /// Gets the <see cref="AxisInputs"/> of the <paramref name="axis"/>.
        /// </summary>
        /// <param name="axis"><see cref="PanelType"/> to access.</param>
        /// <returns><see cref="AxisInputs"/> of the specified <paramref name="axis"/>; null if the axis
        /// is not available.</returns>
        public AxisInputs this[PanelType axis]
        {
            get
            {
                // Exact match only: combined flags such as Rows | Columns give null, as does an
                // axis that was not configured.
                if(axis == PanelType.Rows)
                {
                    return oRows;
                }
                else if(axis == PanelType.Columns)
                {
                    return oColumns;
                }
                else if(axis == PanelType.Background)
                {
                    return oBackground;
                }            
                return null;
            }
        }

        #endregion

		#region Methods

		/// <summary>
		/// Serializes the current <see cref="WidgetInputs"/> instance.
		/// </summary>
		/// <param name="xtw">XmlTextWriter of the document been generated.</param>
		public void Serialize(string ssid, System.Xml.XmlTextWriter xtw)
		{
            WidgetInputsWriter ws = new WidgetInputsWriter(ssid, this);
			ws.Serialize(xtw);
		}
		
		/// <summary>
		/// Clones the current <see cref="WidgetInputs"/> instance.
		/// </summary>
		/// <returns>Cloned <see cref="WidgetInputs"/> instance.</returns>
		public WidgetInputs Clone()
		{
            // The clone shares the same owner and axes, so it has the same set of axis inputs to
            // fill.
            WidgetInputs clon = new WidgetInputs(oOwner, oAxes);

            // Each collection is cloned before it is handed over, so later edits to the clone's
            // collection do not touch this instance's collection object.
            foreach (AxisInputs a in this)
            {
                if (a.HasStaticInput)
                {
                    clon[a.Axis].StaticInput.UpdateInput(
                        a.StaticInput.Data.Clone() as SetCollection);
                }
                
                if (a.HasDynamicInput)
                {
                    clon[a.Axis].DynamicInput.UpdateInput(
                        a.DynamicInput.Data.Clone() as SetCollection);
                }
            }
			return clon;
		}

        public bool IsDefinedWith(IDimension d)
        {
            if (d == null)
            {
                throw new NullReferenceException("Non null param!");
            }
            
            // Enumerates only the axes that exist, in Rows, Columns, Background order.
            IEnumerator e = this.GetEnumerator();

            while (e.MoveNext())
            {
                if ((e.Current as AxisInputs).IsDefinedWith(d))
                {
                    return true;
                }
            }
            return false;
        }

        public DimensionDictionary GetDimensions(PanelType axis)
        {
            
            DimensionDictionary dims = new DimensionDictionary();
            foreach(AxisInputs ax in this)
            {
                // Axis is a flag mask, so passing Rows | Background gathers both axes.
                if ((ax.Axis & axis) !=0)
                {
                // Dimensions come from each AxisInputs, and this result holds every one of them.
                dims.Add(ax.Dimensions);
                }
            }

            return dims;
        }

        public LevelDictionary GetLevels(PanelType axis, IDimension d)
        {
            if (d == null)
            {
                throw Exceptions.NullReference("d");
            }

            LevelDictionary levels = new LevelDictionary();
            foreach (AxisInputs ax in this)
            {
                if ((ax.Axis & axis) != 0)
                {
                    levels.AddRange(ax.GetLevels(d));
                }
            }

            return levels;        
        }
		#endregion

		#region Read-Only Properties


		/// <summary>
		/// Gets if the current <see cref="WidgetInputs"/> is empty.  
		/// </summary>
		public bool IsEmpty
		{
			get
			{
                // Empty when no existing axis holds either static or dynamic input; a widget with
                // no axes is empty.
                foreach (AxisInputs a in this)
                {
                    if (a.HasStaticInput || a.HasDynamicInput)
                    {
                        return false;
                    }
                }
                return true;
			}
		}
        
		/// <summary>
		/// Gets the widget that contains this <see cref="WidgetInputs"/>.
		/// </summary>
        public IWidget Owner
        {
            get { return oOwner; }        
        }

        /// <summary>
		/// Gets every dimension defined in this <see cref="WidgetInputs"/>.
		/// It's associated to the <see cref="StaticInput"/>'s and <see cref="DynamicInput"/>'s of this <see cref="WidgetInputs"/>.
		/// </summary>
        public DimensionDictionary Dimensions
        {
            get
            {

                DimensionDictionary dims = new DimensionDictionary();
                IEnumerator ax = this.GetEnumerator();
                while (ax.MoveNext())
                {
                    AxisInputs axis = ax.Current as AxisInputs;
                    if (axis.HasStaticInput)
                    {

                        for (int i = 0; i < axis.StaticInput.Data.Count; i++)
                        {
                            // Deduplicated by UniqueName across all axes and both inputs, so the
                            // first occurrence of a dimension wins.
                            if (!dims.Contains(axis.StaticInput.Data[i].Dimensionality.UniqueName))
                            {
                                dims.Add(axis.StaticInput.Data[i].Dimensionality);
                            }
                        }
                    }
                    if (axis.HasDynamicInput)
                    {

                        for (int j = 0; j < axis.DynamicInput.Data.Count; j++)
                        {
                            if (!dims.Contains(axis.DynamicInput.Data[j].Dimensionality.UniqueName))
                            {
                                dims.Add(axis.DynamicInput.Data[j].Dimensionality);
                            }
                        }
                    }
                }
                return dims;
            }
        }

        /// <summary>
		/// Gets every assignable defined in the static and dynamic inputs
		/// of the axes of this <see cref="WidgetInputs"/>.
		/// </summary>
        public IAssignableEnumerator AssignableEnumerator
        {
            get
            {
                // Order is Rows, Columns, Background, with static before dynamic within each axis.
                // AddRangeAndIgnore is given the earlier entries first.
                AssignableDictionary dims = new AssignableDictionary();
                
                if (oRows != null)
                {
                    if (oRows.HasStaticInput)
                    {
                        dims.AddRangeAndIgnore(oRows.StaticInput.Data);
                    }
                    if (oRows.HasDynamicInput)
                    {
                        dims.AddRangeAndIgnore(oRows.DynamicInput.Data);
                    }
                }
                if (oColumns != null)
                {
                    if (oColumns.HasStaticInput)
                    {
                        dims.AddRangeAndIgnore(oColumns.StaticInput.Data);
                    }
                    if (oColumns.HasDynamicInput)
                    {
                        dims.AddRangeAndIgnore(oColumns.DynamicInput.Data);
                    }
                }
                if (oBackground != null)
                {
                    if (oBackground.HasStaticInput)
                    {
                        dims.AddRangeAndIgnore(oBackground.StaticInput.Data);
                    }
                    if (oBackground.HasDynamicInput)
                    {
                        dims.AddRangeAndIgnore(oBackground.DynamicInput.Data);
                    }

                }
                
                return dims;
            }
        }

		/// <summary>
		/// Gets the axis configuration of 
		/// this <see cref="WidgetInputs"/>.
		/// </summary>
		public PanelType Axes
		{
			get
			{
                return oAxes;
			}
		}
        #endregion

        #region Enumerator

        public IEnumerator GetEnumerator()
        {
            return new WidgetInputsEnumerator(this);           
        }
        #endregion
    }

    /// <summary>
    /// Walks the PanelType values 1 to 4 and yields only those that are single configured flags
    /// with a non-null input. In practice that is Rows, Columns and Background, because 3 also
    /// needs both bits and has no input.
    /// </summary>
    public class WidgetInputsEnumerator : System.Collections.IEnumerator
    {
        private const int MaxAxisValue = 4;

        private WidgetInputs oInputs;
        private int oIndex;


         public WidgetInputsEnumerator(WidgetInputs inputs)
        {
            oInputs = inputs;
            oIndex = 0;
        }

        public void Reset()
        {
            oIndex = 0;
        }

        public object Current
        {
            get
            {
                // Before the first MoveNext the index is 0 (None), for which the indexer returns
                // null.
                return oInputs[(PanelType)oIndex];
            }
        }

        public bool MoveNext()
        {
            // Steps past the current index before searching. The start value is kept so a failed
            // search leaves the position unchanged.
            int prevIndex = oIndex++;

            for(; oIndex <= MaxAxisValue; ++oIndex)
            {
                // When the flags are Rows | Columns, value 3 passes the mask test but the indexer
                // returns null for it, so it is skipped.
                if( (oInputs.Axes & (PanelType)oIndex) == (PanelType)oIndex
                    && oInputs[(PanelType)oIndex] != null)
                {
                    return true;
                }
            }

            // Restoring the index means Current still returns the last axis after the end is
            // reached.
            oIndex = prevIndex;
            return false;
        }
    }
}
