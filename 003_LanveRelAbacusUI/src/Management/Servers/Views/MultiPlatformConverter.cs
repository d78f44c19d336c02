/*
 * WPF converters for server list text. VersionWithPlatformConverter sorts its bound values by type
 * into a version, a platform and a big-data flag, then builds either a build string or an edition
 * label. ServiceTypeConverter picks the standalone or local edition label, and
 * OsDomainWithMachineConverter joins machine name and OS domain. Edition labels pass through
 * BrandStringFormatter with the Prism brand. Every ConvertBack throws, so all three must be bound
 * one-way.
 */
namespace LanveRel.Abacus.UI.Management.Servers.Views
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using RenneTia.Shared.Types;

    using LanveRel.Abacus.UI.Management.ViewModels;
    using LanveRel.Abacus.UI.Resources.Localized;
    using Prism.Runtime.Base.Branding;
    using Prism.Runtime.Common.Resources.Branding;
    /// <summary>
    /// Bound values are recognized by type, not by position, so the order of the multi-binding does
    /// not matter.
    /// </summary>
    public class VersionWithPlatformConverter : IMultiValueConverter
    {
        public static readonly VersionWithPlatformConverter Instance = new VersionWithPlatformConverter();
        #region IMultiValueConverter Members
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var version = (Version)null;
            // ForcedX86 is the default, so when no platform is bound but the version is above the
            // minimum, the text still says 32.
            var platform = (ProcessorPlatform)ProcessorPlatform.ForcedX86;
            bool hasVersion = false;
            bool hasPlatform = false;
            bool isBigData = false;

            if (values != null)
            {
                // Nulls and unrecognized types are skipped, and a later value of the same type
                // replaces an earlier one. The big-data flag has no "has" marker because false is
                // its default anyway.
                for (int i = 0; i < values.Length; i++)
                {
                    if (values[i] != null)
                    {
                        if (values[i] is Version)
                        {
                            version = (Version)values[i];
                            hasVersion = true;
                        }
                        else if (values[i] is ProcessorPlatform)
                        {
                            platform = (ProcessorPlatform)values[i];
                            hasPlatform = true;
                        }
                        else if (values[i] is bool)
                        {
                            isBigData = (bool)values[i];
                        }
                    }
                }
            }
            string theString = string.Empty;
            var minVersion = new Version("4.5.0");

            if(hasVersion && version > (minVersion))
            {
                theString = string.Format(Resources.Localized.Window.Windows_VersionBuildFormat, version.ToString());
                // Any platform other than ForcedX86 shows as 64. For example 5.1.2 on a 64-bit
                // platform with big data gives the build text followed by the 64-bit text and the
                // big-data label in parentheses.
                var strPlat = string.Format(ManageServers.OSBits, platform == ProcessorPlatform.ForcedX86 ? "32" : "64");
               
                if (isBigData)
                {
                    theString += string.Format(" ({0} {1})", strPlat, ManageServers.BigData);
                }
                else
                {
                    theString += string.Format(" ({0})", strPlat);
                }
            }
            else
            {
                // For versions up to the minimum, or none at all, the text starts with the edition
                // label, and a version is added as " v" plus the version.
                theString = BrandStringFormatter.Convert(ManageServers.ServerEdition, Brand.Brand_prism);
                if (hasVersion)
                {
                    theString += " v" + version.ToString();
                }
                if (hasPlatform)
                {
                    var strPlat = string.Format(ManageServers.OSBits, platform == ProcessorPlatform.ForcedX86 ? "32" : "64");
                    if (hasVersion)
                    {
                        if (isBigData)
                        {
                            theString += string.Format(" ({0} {1})", strPlat, ManageServers.BigData);
                        }
                        else
                        {
                            theString += string.Format(" ({0})", strPlat);
                        }
                    }
                    else
                    {
                        // Without a version, the platform text is joined to the edition label with
                        // no space or parentheses.
                        if (isBigData)
                        {
                            theString += string.Format("{0} {1}", strPlat, ManageServers.BigData);
                        }
                        else
                        {
                            theString += strPlat;
                        }
                    }
                }
            }

            return theString;
        }

        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// A value that is not a RenneTiaServiceType yields null. StandAlone yields the server edition
    /// label, and any other service type yields the local server edition label.
    /// </summary>
    public class ServiceTypeConverter : IValueConverter
    {
        public static readonly ServiceTypeConverter Instance = new ServiceTypeConverter();
        
        #region IValueConverter Members

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if (!(value is RenneTiaServiceType))
            {
                return null;
            }

            var type = (RenneTiaServiceType)value;

            if (type == RenneTiaServiceType.StandAlone)
            {
                return BrandStringFormatter.Convert(ManageServers.ServerEdition, Brand.Brand_prism);
            }

            return BrandStringFormatter.Convert(ManageServers.LocalServerEdition, Brand.Brand_prism);
        }

        public object ConvertBack(
            object value,
            Type targetTypes,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

  
    /// <summary>
    /// The values are read by position, index 0 as the machine name and index 1 as the OS domain. A
    /// null array or one with fewer than two entries throws, and non-string entries count as empty.
    /// </summary>
    public class OsDomainWithMachineConverter : IMultiValueConverter
    {
        public static readonly OsDomainWithMachineConverter Instance = new OsDomainWithMachineConverter();
        
        #region IMultiValueConverter Members

        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            var machineName = string.Empty;
            var osDomain = string.Empty;

            if (values[0] != null && values[0] is string)
            {
                machineName = values[0] as string;
            }

            if (values[1] != null && values[1] is string)
            {
                osDomain = values[1] as string;
            }

            var endString = string.Empty;
            var haveMachine = !string.IsNullOrEmpty(machineName);
            var haveDomain = !string.IsNullOrEmpty(osDomain);

            if (haveMachine)
            {
                if (haveDomain)
                {
                    // A case-insensitive match hides the machine so the name is not shown twice:
                    // "pc1" with "PC1" gives "PC1", and "PC1" with "CORP" gives "PC1\CORP".
                    if (machineName.Equals(osDomain, System.StringComparison.OrdinalIgnoreCase))
                        haveMachine = false;
                }
            }

            if (haveMachine)
            {
                endString = machineName;
            }

            // With only a machine name the result is that name, and with neither value it is an
            // empty string.
            if (haveDomain)
            {
                if (haveMachine)
                {
                    // The verbatim string holds a single backslash between machine name and
                    // domain.
                    endString += string.Format(@"\{0}", osDomain);
                }
                else
                {
                    endString += osDomain;
                }
            }

            return endString;
        }

        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

}
