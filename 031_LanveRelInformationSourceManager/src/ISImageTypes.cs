/*
 * Byte codes for image keys, grouped in numbered blocks: dimensions start at 1, levels at 10,
 * members at 20, filters at 30, aggregations at 40, information sources at 50, data sources at 70,
 * and further images at 100. Many of the later names reuse a value from an earlier block.
 */
namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// Every value must fit in a byte, so codes cannot exceed 255; the highest value here is
    /// Refresh at 106.
    /// </summary>
    public enum ISImageTypes : byte
    {
        /// <summary>
        /// Dimension images run from 1 to 6, with HierarchySmall at 6.
        /// </summary>
        DimensionSmall = 1,
        TimeDimensionSmall,
        MeasureDimensionSmall,
        NumericDimensionSmall,
        PrismDimensionSmall,
        HierarchySmall,

        /// <summary>
        /// Level images are 10 to 12.
        /// </summary>
        LevelSmall = 10,
        TimeLevelSmall,
        MeasureLevelSmall,

        /// <summary>
        /// Member images are 20 to 24; TimeMemberSmall (22) is also named expressionSmall16x16.
        /// </summary>
        MemberSmall = 20,
        MeasureSmall,
        TimeMemberSmall,
        CalculatedMember,
        CalculatedMeasure,

        /// <summary>
        /// Filter and group images are 30 to 33.
        /// </summary>
        FilterLarge = 30,
        FilterSmall,
        GroupSmall,
        GroupLarge,

        /// <summary>
        /// Aggregation images are 40 to 45, and each one has an alias further down.
        /// </summary>
        Aggregation_Max = 40,
        Aggregation_Min,
        Aggregation_Avg,
        Aggregation_Sum,
        Aggregation_Count,
        Aggregation_DistCount,

        /// <summary>
        /// Information source images are 50 to 55; every one except GoogleSpreadsheetInfoSource
        /// (54) has an InformationSource alias.
        /// </summary>
        InformationSource = 50,
        ExcelInfoSource,
        S3InfoSource,
        AccessInfoSource,
        GoogleSpreadsheetInfoSource,
        AbacusInfosource,

        /// <summary>
        /// Data source images are 70 to 87, in pairs with Large on the even value and Small on the
        /// odd one.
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
        /// <summary>
        /// This pair is reversed: MixedDatasourceSmall is 82 and MixedDatasourceLarge is 83.
        /// </summary>
        MixedDatasourceSmall,
        MixedDatasourceLarge,
        AbacusDatasourceLarge,
        AbacusDatasourceSmall,
        ZohoCrmDataSourceLarge,
        ZohoCrmDataSourceSmall,

        /// <summary>
        /// Images with no older counterpart; the names after them are other names callers use
        /// for the values above (each value is added to the image table once).
        /// </summary>
        DataSourceAmazonRedShiftLarge = 100,
        /// <summary>
        /// After DataSourceAmazonRedShiftSmall at 101 come SetLarge 102, SetSmall 103, Folder 104,
        /// Total 105 and Refresh 106.
        /// </summary>
        DataSourceAmazonRedShiftSmall,
        SetLarge,
        SetSmall,
        Folder,
        Total,
        Refresh,

        /// <summary>
        /// Enum.ToString on a value that has several names may return any of them, so compare
        /// values rather than names.
        /// </summary>
        Hierarchy = HierarchySmall,
        Dimension = DimensionSmall,
        expressionSmall16x16 = TimeMemberSmall,
        MeasureAggregatedMemberSmall = CalculatedMeasure,
        MemberAggregatedMemberSmall = CalculatedMember,
        AggregationTypeMaxSmall = Aggregation_Max,
        AggregationTypeMinSmall = Aggregation_Min,
        AggregationTypeAvgSmall = Aggregation_Avg,
        AggregationTypeSumSmall = Aggregation_Sum,
        AggregationCountSmall = Aggregation_Count,
        AggregationDistinctCountSmall = Aggregation_DistCount,
        InformationSourceSmall = InformationSource,
        InformationSourceExcelSmall = ExcelInfoSource,
        InformationSourceAmazonS3Small = S3InfoSource,
        InformationSourceAccessSmall = AccessInfoSource,
        InformationSourceAbacusSmall = AbacusInfosource,
        /// <summary>
        /// The UndefinedDataSource names reuse the generic images at 70 and 71.
        /// </summary>
        UndefinedDataSourceLarge = DataSourceLarge,
        UndefinedDataSourceSmall = DataSourceSmall,
        TempDataSourceLarge = TemporaryDataSourceLarge,
        TempDataSourceSmall = TemporaryDataSourceSmall,
        DataSourceExcelLarge = ExcelDataSourceLarge,
        DataSourceExcelSmall = ExcelDataSourceSmall,
        DataSourceAccessLarge = AccessDataSourceLarge,
        DataSourceAccessSmall = AccessDataSourceSmall,
        DataSourceAmazonS3Large = S3DataSourceLarge,
        DataSourceAmazonS3Small = S3DataSourceSmall,
        DataSourceGoogleSpreadsheetsLarge = GoogleSpreadsheetDataSourceLarge,
        DataSourceGoogleSpreadsheetsSmall = GoogleSpreadsheetDataSourceSmall,
        DataSourceAbacusLarge = AbacusDatasourceLarge,
        DataSourceAbacusSmall = AbacusDatasourceSmall,
        DataSourceCrmLarge = ZohoCrmDataSourceLarge,
        DataSourceCrmSmall = ZohoCrmDataSourceSmall,
        /// <summary>
        /// These datasource-kind names map to small images: AbacusDatasource is 85, and
        /// WebServiceDatasource equals ZohoCrmDataSourceSmall (87).
        /// </summary>
        AbacusDatasource = AbacusDatasourceSmall,
        DataBaseDatasource = DataSourceSmall,
        ExcelDatasource = ExcelDataSourceSmall,
        WebServiceDatasource = ZohoCrmDataSourceSmall,
        /// <summary>
        /// With this name, the value 71 has four names: DataSourceSmall, UndefinedDataSourceSmall,
        /// DataBaseDatasource and ODBCDatasource.
        /// </summary>
        ODBCDatasource = DataSourceSmall
    }
}
