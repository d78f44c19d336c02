namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// Members are grouped in numbered blocks of ten or twenty; each block start is explicit and
    /// the following members count up by one.
    /// </summary>
    public enum ISImageTypes : byte
    {
        DimensionSmall = 1,
        TimeDimensionSmall,
        MeasureDimensionSmall,
        NumericDimensionSmall,
        PrismDimensionSmall,
        HierarchySmall,

        /// <summary>
        /// Starts a new block at 10, so the dimension block above may grow up to 9 without
        /// colliding.
        /// </summary>
        LevelSmall = 10,
        TimeLevelSmall,
        MeasureLevelSmall,

        MemberSmall = 20,
        MeasureSmall,
        TimeMemberSmall,
        CalculatedMember,
        CalculatedMeasure,

        FilterLarge = 30,
        FilterSmall,
        GroupSmall,
        GroupLarge,

        /// <summary>
        /// Aggregation icons occupy 40 to 45.
        /// </summary>
        Aggregation_Max = 40,
        Aggregation_Min,
        Aggregation_Avg,
        Aggregation_Sum,
        Aggregation_Count,
        Aggregation_DistCount,

        InformationSource = 50,
        ExcelInfoSource,
        S3InfoSource,
        AccessInfoSource,
        GoogleSpreadsheetInfoSource,
        AbacusInfosource,

        /// <summary>
        /// Large and small variants mostly alternate, but the mixed pair lists Small before Large,
        /// so do not derive one value from the other by adding one.
        /// </summary>
        DataSourceLarge = 70,
        DataSourceSmall,
        TemporaryDataSourceLarge,
        TemporaryDataSourceSmall,
        ExcelDataSourceLarge,
        ExcelDataSourceSmall,
        AccessDataSourceLarge,
        AccessDataSourceSmall,
        S3DataSourceLarge,
        S3DataSourceSmall,
        GoogleSpreadsheetDataSourceLarge,
        GoogleSpreadsheetDataSourceSmall,
        MixedDatasourceSmall,
        MixedDatasourceLarge,
        AbacusDatasourceLarge,
        AbacusDatasourceSmall,
        ZohoCrmDataSourceLarge,
        ZohoCrmDataSourceSmall
    }
}
