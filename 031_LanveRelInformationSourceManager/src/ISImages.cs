/*
 * Builds shared icon tables once and maps domain objects to small or large images for display:
 * sets, dimensions, levels, members, measures, calculated members, aggregation types, information
 * source and data source documents, commands and provider names. The static constructor fills
 * three dictionaries: one keyed by ISImageTypes values cast to byte, one keyed by ISCommands
 * values and one keyed by upper-cased provider names. It also registers two of these images with
 * RepositoryImages. The public getters only read those dictionaries, and many of them delegate to
 * one another. For example, a member's icon may be chosen by its measure, by its calculation, by
 * its aggregation type or by its parent dimension.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using LanveRel.RepositoryServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Common.Resources;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

#endregion

namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// Static icon lookup. The only constructor shown is protected, so the class is used through
    /// its static members rather than through instances.
    /// </summary>
    public class ISImages
    {
        #region Constants

        internal const string cISMImageResource = "Prism.Runtime.Common.Resources.Images.InformationSourceManager";

        /// <summary>
        /// The large image size
        /// </summary>
        public static Size cLargeImageSize = new Size(32, 32);

        /// <summary>
        /// The small image size
        /// </summary>
        public static Size cSmallImageSize = new Size(16, 16);

        /// <summary>
        /// The Images table.
        /// </summary>
        private static Dictionary<int, Image> _table = new Dictionary<int, Image>();

        /// <summary>
        /// Image table for ODBC providers
        /// </summary>
        private static Dictionary<string, Image> _providersTable = new Dictionary<string, Image>();

        /// <summary>
        /// Image table for commands
        /// </summary>
        private static Dictionary<int, Image> _commandsTable = new Dictionary<int, Image>();

        #endregion

        #region Constructor(s)

        /// <summary>Initializes a new instance of the <see cref="T:ISImages" /> class. </summary>
        protected ISImages()
        {
        }

        /// <summary>
        /// Runs once, before the first use of any static member. Every Add throws on a duplicate
        /// key. If any GetImage or Add fails here, the type initializer fails and every later
        /// access to ISImages throws TypeInitializationException. Keys go into the int-keyed table
        /// through a byte cast, while most getters look them up with an int cast, so the two match
        /// only while ISImageTypes values stay within 0 to 255.
        /// </summary>
        static ISImages()
        {
            //Metadata
            _table.Add((byte)ISImageTypes.Hierarchy, ResourceExtractor.GetImage( "ISM.Metadata.hierarchy.png"));

            //Dimensions
            _table.Add((byte)ISImageTypes.DimensionSmall, ResourceExtractor.GetImage( "ISM.Metadata.dimension_default_small.png"));
            _table.Add((byte)ISImageTypes.TimeDimensionSmall, ResourceExtractor.GetImage( "ISM.Metadata.dimension_time_small.png"));
            _table.Add((byte)ISImageTypes.MeasureDimensionSmall, ResourceExtractor.GetImage( "ISM.Metadata.dimension_measures_small.png"));
            _table.Add((byte)ISImageTypes.NumericDimensionSmall, ResourceExtractor.GetImage( "ISM.Metadata.dimension_numeric_small.png"));
            _table.Add((byte)ISImageTypes.PrismDimensionSmall, ResourceExtractor.GetImage( "ISM.Metadata.dimension_prism_small.png"));

            //Levels
            _table.Add((byte)ISImageTypes.LevelSmall, ResourceExtractor.GetImage( "ISM.Metadata.level_default_small.png"));
            _table.Add((byte)ISImageTypes.TimeLevelSmall, ResourceExtractor.GetImage( "ISM.Metadata.level_time_small.png"));
            _table.Add((byte)ISImageTypes.MeasureLevelSmall, ResourceExtractor.GetImage( "ISM.Metadata.level_measure_small.png"));

            //Members
            _table.Add((byte)ISImageTypes.MemberSmall, ResourceExtractor.GetImage( "ISM.Metadata.member_default_small.png"));
            // The time member icon is loaded from the time expression image rather than from a
            // member_*_small resource like its neighbours.
            _table.Add((byte)ISImageTypes.TimeMemberSmall, ResourceExtractor.GetImage("ISM.Metadata.time_expression.png"));
            _table.Add((byte)ISImageTypes.MeasureSmall, ResourceExtractor.GetImage( "ISM.Metadata.member_measure_small.png"));

            //Information Source document
            _table.Add((byte)ISImageTypes.InformationSourceSmall, ResourceExtractor.GetImage( "ISM.infosource_small.png"));
            _table.Add((byte)ISImageTypes.InformationSourceExcelSmall, ResourceExtractor.GetImage( "ISM.excel_infosource_small.png"));
            _table.Add((byte)ISImageTypes.InformationSourceAmazonS3Small, ResourceExtractor.GetImage( "ISM.s3_infosource_small.png"));
            _table.Add((byte)ISImageTypes.InformationSourceAccessSmall, ResourceExtractor.GetImage( "ISM.access_infosource_small.png"));
            _table.Add((byte)ISImageTypes.InformationSourceAbacusSmall, ResourceExtractor.GetImage( "ISM.abacus_infosource_small.png"));

            //Data Source document
            _table.Add((byte)ISImageTypes.UndefinedDataSourceLarge, ResourceExtractor.GetImage( "ISM.datasource_large.png"));
            _table.Add((byte)ISImageTypes.UndefinedDataSourceSmall, ResourceExtractor.GetImage( "ISM.datasource_small.png"));
            _table.Add((byte)ISImageTypes.TempDataSourceLarge, ResourceExtractor.GetImage( "ISM.temp_datasource_large.png"));
            _table.Add((byte)ISImageTypes.TempDataSourceSmall, ResourceExtractor.GetImage( "ISM.temp_datasource_small.png"));
            _table.Add((byte)ISImageTypes.DataSourceExcelLarge, ResourceExtractor.GetImage( "ISM.excel_datasource_large.png"));
            _table.Add((byte)ISImageTypes.DataSourceExcelSmall, ResourceExtractor.GetImage( "ISM.excel_datasource_small.png"));
            _table.Add((byte)ISImageTypes.DataSourceAmazonS3Large, ResourceExtractor.GetImage("ISM.s3_datasource_large.png"));
            _table.Add((byte)ISImageTypes.DataSourceAmazonS3Small, ResourceExtractor.GetImage("ISM.s3_datasource_small.png"));
            // The RedShift entries load the same generic datasource images as the undefined data
            // source entries, and GetDataSourceImageSmall and GetDataSourceImageLarge return them
            // for Zoho CRM documents.
            _table.Add((byte)ISImageTypes.DataSourceAmazonRedShiftLarge, ResourceExtractor.GetImage("ISM.datasource_large.png"));
            _table.Add((byte)ISImageTypes.DataSourceAmazonRedShiftSmall, ResourceExtractor.GetImage("ISM.datasource_small.png"));
            _table.Add((byte)ISImageTypes.DataSourceAccessLarge, ResourceExtractor.GetImage("ISM.access_datasource_large.png"));
            _table.Add((byte)ISImageTypes.DataSourceAccessSmall, ResourceExtractor.GetImage("ISM.access_datasource_small.png"));
            // The CRM entries use the mixed data source images; none of the getters here selects
            // them.
            _table.Add((byte)ISImageTypes.DataSourceCrmLarge, ResourceExtractor.GetImage("ISM.datasource_mixed_large.png"));
            _table.Add((byte)ISImageTypes.DataSourceCrmSmall, ResourceExtractor.GetImage("ISM.datasource_mixed_small.png"));
            _table.Add((byte)ISImageTypes.DataSourceGoogleSpreadsheetsSmall, ResourceExtractor.GetImage("ISM.google_spreadsheets_datasource_small.png"));
            _table.Add((byte)ISImageTypes.DataSourceGoogleSpreadsheetsLarge, ResourceExtractor.GetImage("ISM.google_spreadsheets_datasource_large.png"));
            _table.Add((byte)ISImageTypes.DataSourceAbacusSmall, ResourceExtractor.GetImage("ISM.abacus_datasource_small.png"));
            _table.Add((byte)ISImageTypes.DataSourceAbacusLarge, ResourceExtractor.GetImage("ISM.abacus_datasource_large.png"));



            //Aggregations
            _table.Add((byte)ISImageTypes.MeasureAggregatedMemberSmall, ResourceExtractor.GetImage("ISM.calculated_measure_small.png"));
            _table.Add((byte)ISImageTypes.MemberAggregatedMemberSmall, ResourceExtractor.GetImage( "ISM.calculated_member_small.png"));

            //Measures AggregationTypes
            _table.Add((byte)ISImageTypes.AggregationTypeAvgSmall, ResourceExtractor.GetImage( "ISM.aggregation_avg.png"));
            _table.Add((byte)ISImageTypes.AggregationTypeMinSmall, ResourceExtractor.GetImage( "ISM.aggregation_min.png"));
            _table.Add((byte)ISImageTypes.AggregationTypeMaxSmall, ResourceExtractor.GetImage( "ISM.aggregation_max.png"));
            _table.Add((byte)ISImageTypes.AggregationTypeSumSmall, ResourceExtractor.GetImage( "ISM.aggregation_sum.png"));
            _table.Add((byte)ISImageTypes.AggregationCountSmall, ResourceExtractor.GetImage( "ISM.aggregation_cnt.png"));
            _table.Add((byte)ISImageTypes.AggregationDistinctCountSmall, ResourceExtractor.GetImage( "ISM.aggregation_dcnt.png"));

            //Sets
            _table.Add((byte)ISImageTypes.SetLarge, ResourceExtractor.GetImage( "ISM.set_large.png"));
            _table.Add((byte)ISImageTypes.SetSmall, ResourceExtractor.GetImage( "ISM.set_small.png"));
            _table.Add((byte)ISImageTypes.GroupLarge, ResourceExtractor.GetImage( "ISM.group_large.png"));
            _table.Add((byte)ISImageTypes.GroupSmall, ResourceExtractor.GetImage( "ISM.group_small.png"));
            _table.Add((byte)ISImageTypes.Folder, ResourceExtractor.GetImage( "ISM.folder_small.png"));
            _table.Add((byte)ISImageTypes.Total, ResourceExtractor.GetImage( "ISM.total_small.png"));
            // The Refresh entry in the general table loads the same resource as the
            // RefreshISMetadata command icon below.
            _table.Add((byte)ISImageTypes.Refresh, ResourceExtractor.GetImage( "ISM.Commands.refresh.png"));

            //Commands
            _commandsTable.Add((int)ISCommands.ImportDataSource, ResourceExtractor.GetImage( "ISM.Commands.import.png"));
            // Command icons live in their own table, so an ISCommands value and an ISImageTypes
            // value with the same number do not collide.
            _commandsTable.Add((int)ISCommands.RefreshISMetadata, ResourceExtractor.GetImage( "ISM.Commands.refresh.png"));
            _commandsTable.Add((int)ISCommands.Connect, ResourceExtractor.GetImage( "ISM.Commands.connect.png"));
            _commandsTable.Add((int)ISCommands.Disconnect, ResourceExtractor.GetImage( "ISM.Commands.disconnect.gif"));
            _commandsTable.Add((int)ISCommands.EditDatasource, ResourceExtractor.GetImage( "ISM.Commands.edit_source.png"));
            _commandsTable.Add((int)ISCommands.Synchronize, ResourceExtractor.GetImage( "ISM.Commands.synchronize.png"));
            _commandsTable.Add((int)ISCommands.AddDataSource, ResourceExtractor.GetImage( "ISM.Commands.add_datasource.png"));

            //register images fot SlicerDimension.
            LanveRel.RepositoryServices.RepositoryImages.RegisterImage(typeof(Set).ToString(), GetImage(ISImageTypes.SetSmall));
            // These registrations call GetImage, which reads _table, so they must stay after the
            // SetSmall and MeasureAggregatedMemberSmall entries are added. The key is the full
            // type name produced by Type.ToString.
            LanveRel.RepositoryServices.RepositoryImages.RegisterImage(typeof(CalculatedMember).ToString(),
                                                                        GetImage(ISImageTypes.MeasureAggregatedMemberSmall));

            //Provider images
            _providersTable.Add("Access2007".ToUpper(), ResourceExtractor.GetImage( "ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("MSOlap8".ToUpper(), ResourceExtractor.GetImage( "ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("MSOlap9".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("MySql".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("Oracle".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("sql".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("sql2005".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("OleDb".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("ODBC".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("QuickBooks".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("Hive".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("PostgreSQL".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.dbGroup_32x32.png"));
            _providersTable.Add("CSV".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.fileGroup_32x32.png"));
            _providersTable.Add("Excel".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.fileGroup_32x32.png"));
            _providersTable.Add("Microsoft Excel 2007".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.fileGroup_32x32.png"));
            _providersTable.Add("AmazonS3".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("AmazonCloudFront".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("ZohoCRM".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("Google Spreadsheets".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("GoogleAnalytics".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("GoogleAdwords".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("QuickBase".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("SalesForce".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("Zendesk".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("RedShift".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));
            _providersTable.Add("HerokuPostgres".ToUpper(), ResourceExtractor.GetImage("ISM.Providers.webGroup_32x32.png"));

            // Abacus is the only provider that is mapped to a data source image instead of one of
            // the provider group images.
            _providersTable.Add("Abacus".ToUpper(), ResourceExtractor.GetImage("ISM.abacus_datasource_large.png"));
        }

        #endregion

        #region Static Methods
        /// <summary>
        /// Gets the image small size for Set.
        /// </summary>
        /// <param name="set">The set.</param>
        /// <returns></returns>
        public static Image GetSetImageSmall(Set set)
        {
            #region Suppress Warning

            // Validates the argument before any property of the set is read.
            PrismNullArgumentException.VerifyNotNull(set, "set");

            #endregion

            // The group test comes first, so a set that is a group gets the group icon even if it
            // would also match one of the later tests.
            if (set.IsGroup)
            {
                return _table[(int)ISImageTypes.GroupSmall];
            }

            // The tests run in a fixed order: dimension, custom range, union, intersection and
            // exception. The first one that matches wins, and a set that matches none gets the
            // plain set icon.
            if (set.IsDimension)
            {
                return GetDimensionImageSmall(set.Dimensionality);
            }
            else if (set.IsCustomRange)
            {
                // A custom range is shown with the member icon for its dimensionality's type:
                // time, measure or default.
                return GetMemberImageSmall(set.Dimensionality);
            }
            else if (set.IsCustomUnion)
            {
                // The union, intersection and exception icons are not kept in _table; they are
                // loaded through ResourceExtractor on every call.
                return ResourceExtractor.GetImage("QuestionComposition.slicer_union_small.png");
            }
            else if (set.IsCustomIntersection)
            {
                return ResourceExtractor.GetImage("QuestionComposition.slicer_intersection_small.png");
            }
            else if (set.IsCustomException)
            {
                return ResourceExtractor.GetImage("QuestionComposition.exception_slicer_small.png");
            }
            else
            {
                return _table[(int)ISImageTypes.SetSmall];
            }
        }


        /// <summary>
        /// Starts from the default dimension icon and replaces it with the first special case that
        /// matches: numeric, time, Prism or measure. For example, a numeric dimension whose type is
        /// Measure still gets the numeric icon, because that test comes first.
        /// </summary>
        public static Image GetDimensionImageSmall(IDimension d)
        {
            PrismNullArgumentException.VerifyNotNull(d, "d");

            ISImageTypes res = ISImageTypes.DimensionSmall;
            if (DimensionSettings.IsNumericDimension(d))
            {
                res = ISImageTypes.NumericDimensionSmall;
            }
            else if (DimensionSettings.IsTimeDimension(d) && (d as ITimeDimension).YearLevel != null)
            {
                res = ISImageTypes.TimeDimensionSmall;
            }
            else if (DimensionSettings.IsPrismDimension(d))
            {
                res = ISImageTypes.PrismDimensionSmall;
            }
            else if (d.DimensionType == DimensionTypes.Measure)
            {
                res = ISImageTypes.MeasureDimensionSmall;
            }
            return _table[(int)res];
        }

        public static Image GetLevelImageSmall(ILevel level)
        {
            PrismNullArgumentException.VerifyNotNull(level, "level");
            // A level's icon depends only on the type of its parent dimension.
            return GetLevelImageSmall(level.ParentDimension);
        }

        /// <summary>
        /// Time and measure dimensions get their own level icons; every other DimensionType gets
        /// the default level icon.
        /// </summary>
        public static Image GetLevelImageSmall(IDimension d)
        {
            PrismNullArgumentException.VerifyNotNull(d, "d");
            switch (d.DimensionType)
            {
                case DimensionTypes.Time:
                    return _table[(int)ISImageTypes.TimeLevelSmall];
                case DimensionTypes.Measure:
                    return _table[(int)ISImageTypes.MeasureLevelSmall];
                default:
                    return _table[(int)ISImageTypes.LevelSmall];
            }
        }

        /// <summary>
        /// Measure dimensions get the calculated measure icon; every other dimension type gets the
        /// calculated member icon.
        /// </summary>
        public static Image GetCalculationImageSmall(IDimension dimensionality)
        {
            PrismNullArgumentException.VerifyNotNull(dimensionality, "dimensionality");
            
            if (dimensionality.DimensionType == DimensionTypes.Measure)
            {
                return _table[(int)ISImageTypes.MeasureAggregatedMemberSmall];
            }
            else
            {
                return _table[(int)ISImageTypes.MemberAggregatedMemberSmall];
            }
        }

        /// <summary>
        /// Each of the six aggregation types Avg, Max, Min, Sum, Count and DistinctCount has its
        /// own icon.
        /// </summary>
        public static Image GetAggregationImageSmall(AggregationTypes aggType)
        {
            if (aggType == AggregationTypes.Avg)
            {
                return _table[(int)ISImageTypes.AggregationTypeAvgSmall];
            }
            if (aggType == AggregationTypes.Max)
            {
                return _table[(int)ISImageTypes.AggregationTypeMaxSmall];
            }
            if (aggType == AggregationTypes.Min)
            {
                return _table[(int)ISImageTypes.AggregationTypeMinSmall];
            }
            if (aggType == AggregationTypes.Sum)
            {
                return _table[(int)ISImageTypes.AggregationTypeSumSmall];
            }
            if (aggType == AggregationTypes.Count)
            {
                return _table[(int)ISImageTypes.AggregationCountSmall];
            }
            if (aggType == AggregationTypes.DistinctCount)
            {
                return _table[(int)ISImageTypes.AggregationDistinctCountSmall];
            }
            // Any other aggregation type, such as Calculated, falls back to the calculated member
            // icon.
            return _table[(int)ISImageTypes.MemberAggregatedMemberSmall];
        }

        /// <summary>
        /// Aggregations are shown with their aggregation type's icon. For other calculated members,
        /// the code looks through the formula's root object for a measured value that names a
        /// measure, and uses that member's icon. When that chain is incomplete at any step, it
        /// returns the calculated measure icon.
        /// </summary>
        public static Image GetCalculationImageSmall(CalculatedMember member)
        {
            PrismNullArgumentException.VerifyNotNull(member, "member");

            if (member.IsAggregation)
            {
                return GetAggregationImageSmall(member.AggregationType);
            }

            else if (member.Formula.NumericExpressionRootObject is IParameterized)
            {

                IParameterized parameterized = (member.Formula.NumericExpressionRootObject as IParameterized);
                // The Count check runs before the lookup by name, so a root object with no
                // parameters is skipped rather than indexed.
                if (parameterized.Parameters.Count > 0 && parameterized.Parameters[ParameterNames.MeasuredValue].IsAssigned)
                {
                    // The "as" casts yield null when the assigned value is of another type, and
                    // that case falls through to the default icon below.
                    var measured = parameterized.Parameters[ParameterNames.MeasuredValue].Value.AsIAssignable as MeasuredValue;

                    if (measured != null)
                    {
                        if (measured.Parameters["Measured Value Measure"].IsAssigned)
                        {
                            // If the assigned value is not an IMember, a null reaches
                            // GetMemberImageSmall, which returns the plain member icon. If it is
                            // itself a CalculatedMember, this method is entered again for that
                            // member.
                            return GetMemberImageSmall(measured.Parameters["Measured Value Measure"].Value.AsIAssignable as IMember);
                        }
                    }
                }
            }

            return _table[(int)ISImageTypes.MeasureAggregatedMemberSmall];
        }

        public static Image GetMeasureImageSmall(IMeasure measure)
        {
            PrismNullArgumentException.VerifyNotNull(measure, "measure");

            // Calculated measures get the plain measure icon, because Calculated has no
            // aggregation icon of its own. All other measures get the icon for their aggregation
            // type.
            if (measure.AggregationType == AggregationTypes.Calculated)
            {
                return _table[(int)ISImageTypes.MeasureSmall];
            }
            return GetAggregationImageSmall(measure.AggregationType);
        }

        /// <summary>
        /// Gets the aggregation image small.
        /// </summary>
        /// <param name="member">The member.</param>
        /// <returns></returns>
        public static Image GetAggregationImageSmall(IMember member)
        {
            // Unlike GetMemberImageSmall(IMember), this overload rejects a null member instead of
            // returning a default icon.
            PrismNullArgumentException.VerifyNotNull(member, "member");

            // The type tests run in order: measure, calculated member, then the All member.
            if (member is IMeasure)
            {
                return GetMeasureImageSmall(member as IMeasure);
            }
            if (member is CalculatedMember)
            {
                return GetCalculationImageSmall(member as CalculatedMember);
            }
            if (member is AllMember)
            {
                // Here the All member is shown with the Sum icon, whereas GetMemberImageSmall
                // shows it with the level icon.
                return _table[(int)ISImageTypes.AggregationTypeSumSmall];
            }
            // Any other member gets the member icon for its parent dimension's type.
            return GetMemberImageSmall(member.ParentDimension);
        }

        public static Image GetMemberImageSmall(IMember member)
        {
            // A null member is accepted and gets the plain member icon. GetCalculationImageSmall
            // relies on this when its cast to IMember yields null.
            if (member == null)
            {
                return _table[(int)ISImageTypes.MemberSmall];
            }
            if (member is IMeasure)
            {
                return GetMeasureImageSmall(member as IMeasure);
            }
            if (member is CalculatedMember)
            {
                return GetCalculationImageSmall(member as CalculatedMember);
            }
            if (member is AllMember)
            {
                // The All member is shown with the default level icon rather than a member icon.
                return _table[(int)ISImageTypes.LevelSmall];
            }
            return GetMemberImageSmall(member.ParentDimension);
        }

        /// <summary>
        /// Time and measure dimensions get their own member icons; every other DimensionType gets
        /// the default member icon.
        /// </summary>
        public static Image GetMemberImageSmall(IDimension dimension)
        {
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");

            switch (dimension.DimensionType)
            {
                case DimensionTypes.Time:
                    return _table[(int)ISImageTypes.TimeMemberSmall];
                case DimensionTypes.Measure:
                    return _table[(int)ISImageTypes.MeasureSmall];
                default:
                    return _table[(int)ISImageTypes.MemberSmall];
            }
        }

        /// <summary>
        /// Gets the ISImage small.
        /// </summary>
        /// <param name="infoDoc">The information document.</param>
        /// <returns></returns>
        public static Image GetISImagesmall(InformationSourceDocument infoDoc)
        {
            PrismNullArgumentException.VerifyNotNull(infoDoc, "infoDoc");

            // The starting value is always overwritten, because every branch below assigns an
            // image type.
            int imageIndex = 0;

            // Excel and CSV sources get the Excel icon only when Database is non-empty. With an
            // empty Database they fall through to the Abacus, Access and OLAP tests, and otherwise
            // get the generic icon.
            if((ProvidersService.IsExcelProvider(infoDoc)
                || ProvidersService.IsCsvProvider(infoDoc.Provider))
                && !String.IsNullOrEmpty(infoDoc.Database))
            {
                imageIndex = (int)ISImageTypes.InformationSourceExcelSmall;
            }
            else  if (ProvidersService.IsAbacusProvider(infoDoc))
            {
                imageIndex = (int)ISImageTypes.InformationSourceAbacusSmall;
            }
            else if (ProvidersService.IsAccessProvider(infoDoc))
            {
                imageIndex = (int)ISImageTypes.InformationSourceAccessSmall;
            }
            else if (ProvidersService.ISOlapProvider(infoDoc))
            {
                // OLAP sources are shown with the undefined data source icon rather than an
                // information source icon.
                imageIndex = (int)ISImageTypes.UndefinedDataSourceSmall;
            }
            else
            {
                imageIndex = (int)ISImageTypes.InformationSourceSmall;
            }

            return _table[imageIndex];
        }

        /// <summary>
        /// The first matching test decides the icon, and Abacus documents are recognised by their
        /// own IsAbacus flag before any provider test runs. For example, an Amazon CloudFront
        /// document fails the Excel, Access and S3 tests and then gets the S3 icon.
        /// </summary>
        public static Image GetDataSourceImageSmall(DataSourceDocument dsDoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsDoc, "dsDoc");

            int imageIndex = 0;

            if (dsDoc.IsAbacus)
            {
                imageIndex = (int)ISImageTypes.DataSourceAbacusSmall;
            }
            else if (ProvidersService.IsExcelProvider(dsDoc)
                || ProvidersService.IsCsvProvider(dsDoc.Parent.Provider))
            {
                imageIndex = (int)ISImageTypes.DataSourceExcelSmall;
            }
            else if (ProvidersService.IsAccessProvider(dsDoc))
            {
                imageIndex = (int)ISImageTypes.DataSourceAccessSmall;
            }
            else if (ProvidersService.IsAmazonS3Provider(dsDoc))
            {
                imageIndex = (int)ISImageTypes.DataSourceAmazonS3Small;
            }
            else if (ProvidersService.IsAmazonCloudFrontProvider(dsDoc))
            {
                imageIndex = (int)ISImageTypes.DataSourceAmazonS3Small;
            }
            else if (ProvidersService.IsZohoCRMProvider(dsDoc))
            {
                // Zoho CRM documents get the RedShift icon, which loads the same image as the
                // undefined data source.
                imageIndex = (int)ISImageTypes.DataSourceAmazonRedShiftSmall;
            }
            else if( ProvidersService.IsGoogleSpreadsheetProvider(dsDoc) )
            {
                imageIndex = (int)ISImageTypes.DataSourceGoogleSpreadsheetsSmall;
            }                
            else
            {
                imageIndex = (int)ISImageTypes.UndefinedDataSourceSmall;
            }
            
            return _table[imageIndex];
        }

        /// <summary>
        /// Follows the same order as GetDataSourceImageSmall but returns large images. It has no
        /// Amazon CloudFront test, so a CloudFront document that matches none of the other tests
        /// gets the undefined data source image here.
        /// </summary>
        public static Image GetDataSourceImageLarge(DataSourceDocument dsDoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsDoc, "dsDoc");

            int imageIndex = 0;

            if(dsDoc.IsAbacus)
            {
                imageIndex = (int)ISImageTypes.DataSourceAbacusLarge;
            }

            else if (ProvidersService.IsExcelProvider(dsDoc)
                || ProvidersService.IsCsvProvider(dsDoc.Parent.Provider))
            {
                imageIndex = (int)ISImageTypes.DataSourceExcelLarge;
            }
            else if (ProvidersService.IsAccessProvider(dsDoc))
            {
                imageIndex = (int)ISImageTypes.DataSourceAccessLarge;
            }
            else if (ProvidersService.IsAmazonS3Provider(dsDoc))
            {
                imageIndex = (int)ISImageTypes.DataSourceAmazonS3Large;
            }
            else if (ProvidersService.IsZohoCRMProvider(dsDoc))
            {
                imageIndex = (int)ISImageTypes.DataSourceAmazonRedShiftLarge;
            }
            else if (ProvidersService.IsGoogleSpreadsheetProvider(dsDoc))
            {
                imageIndex = (int)ISImageTypes.DataSourceGoogleSpreadsheetsLarge;
            }
            else
            {
                imageIndex = (int)ISImageTypes.UndefinedDataSourceLarge;
            }

            return _table[imageIndex];

        }

        public static Image GetImage(ISImageTypes type)
        {
            // The byte cast matches how the keys were stored. A type with no entry makes the
            // Dictionary indexer throw KeyNotFoundException.
            return _table[(byte)type];
        }

        public static Image GetImage(ISCommands type)
        {
            // The commands table was filled with int keys, and this byte cast gives the same value
            // only while the ISCommands value is within 0 to 255. An unregistered command throws
            // KeyNotFoundException.
            return _commandsTable[(byte)type];
        }        

        /// <summary>
        /// Unlike the other getters, this one returns null for an unknown provider instead of
        /// throwing. For example, "mysql" is upper-cased to "MYSQL" and yields the database group
        /// image, while a name that is not in the table yields null.
        /// </summary>
        public static Image GetProviderImage(string providerName)
        {
            #region Code Contracts

            PrismNullArgumentException.VerifyNotNullOrEmpty(providerName, "providerName");

            #endregion

            Image image = null;
            // TryGetValue leaves image null when the key is missing, and that null is what the
            // method returns.
            _providersTable.TryGetValue(providerName.ToUpper(), out image);
            return image;
        }

        #endregion
    }
}
