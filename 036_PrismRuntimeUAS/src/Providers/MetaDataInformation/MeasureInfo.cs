namespace Prism.Runtime.UAS.Providers.MetaDataInformation
{
    /// <summary>
    /// Serves as a container of the metadata information related to a particular measure.
    /// </summary>
    public class MeasureInfo : MemberInfo
    {
        /// <summary>
        /// The type, precision and scale codes are stored as given ints and never interpreted here.
        /// </summary>
        private int _MeasureDataType;
        private int _MeasureNumericPrecision;
        private int _MeasureNumericScale;

        /// <summary>
        /// The measure is also a member, so its unique name can be split into parts through
        /// MemberInfo.
        /// </summary>
        public MeasureInfo(string name, string uniqueName, string caption, bool hasChildren,
                            int dataType, int numericPrecision, int numericScale)
            : base(name, uniqueName, caption, hasChildren)
        {
            _MeasureDataType = dataType;
            _MeasureNumericPrecision = numericPrecision;
            _MeasureNumericScale = numericScale;
        }
        
        #region MemberInfo Public Methods

        /// <summary>
        /// Gets the DataType of the measure.
        /// </summary>
        public int MeasureDataType
        {
            get
            {
                return _MeasureDataType;
            }
        }

        /// <summary>
        /// Gets the numeric precision of the measure.
        /// </summary>
        public int MeasureNumericPrecision
        {
            get
            {
                return _MeasureNumericPrecision;
            }
        }
        /// <summary>
        /// Gets the numeric scale of the measure, as passed to the constructor.
        /// </summary>
        public int MeasureNumericScale
        {
            get
            {
                return _MeasureNumericScale;
            }
        }
        #endregion
    }
}
