/*
 * Maps a RenneTiaStatus flag set to localized detailed status text for display. Each check calls
 * ServerStateHelper.IsIn, which requires every bit of the tested flag to be present in the state.
 * Mismatch states (platform bitness, date mode, version) and Empty get the brand name inserted
 * through BrandStringFormatter, while the runtime states (deleting, processing, restarting,
 * starting, stopping, faulted, locked, stopped, running) return their localized text directly.
 * ConvertBack throws, so bindings must be one-way.
 */
namespace LanveRel.Abacus.UI.Management.RenneTias.Views
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using RenneTia.Shared.Types;

    using LanveRel.Abacus.UI.Resources.Localized;
    using Prism.Runtime.Base.Branding;
    using Prism.Runtime.Common.Resources.Branding;

    /// <summary>
    /// Turns an RenneTiaStatus flag set into its detailed display text. The checks run in a fixed
    /// order and the first flag present wins, so moving a block changes which text shows when
    /// several flags are set at once.
    /// </summary>
    public class ServerStateToDisplayDetailedConverter : IValueConverter
    {
        /// <summary>
        /// The converter keeps no state, so this single instance can be shared by all bindings.
        /// </summary>
        public static readonly ServerStateToDisplayDetailedConverter Instance = new ServerStateToDisplayDetailedConverter();

        #region IValueConverter Members

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // The value must be an RenneTiaStatus; a null or another type throws on this cast.
            var state = (RenneTiaStatus)value;

            // The mismatch flags are tested first, so they outrank any runtime state that is set
            // alongside them.
            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Bit32OnX64,
                state))
            {
                return BrandStringFormatter.Convert(
                    ManageRenneTias.Status_BIT32ON64_detailed, Brand.Brand_rennetia);
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Bit64OnX32,
                state))
            {
                return BrandStringFormatter.Convert(
                    ManageRenneTias.Status_BIT64ON32_detailed, Brand.Brand_rennetia);
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.BigDateOnNormalDate,
                state))
            {
                return BrandStringFormatter.Convert(
                    ManageRenneTias.Status_BDONNORMAL_detailed, Brand.Brand_rennetia);
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.NormalDateOnBigDate,
                state))
            {
                return BrandStringFormatter.Convert(
                    ManageRenneTias.Status_NORMALONBD_detailed, Brand.Brand_rennetia);
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.WrongVersion,
                state))
            {
                return BrandStringFormatter.Convert(
                    ManageRenneTias.Status_WRONGVERSION_detailed, Brand.Brand_rennetia);
            }

            // From here to Running the text has no brand placeholder and is returned without
            // formatting.
            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Deleting,
                state))
            {
                return ManageRenneTias.Status_DELETING_detailed;
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Processing,
                state))
            {
                return ManageRenneTias.Status_PROCESSING_detailed;
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Restarting,
                state))
            {
                return ManageRenneTias.Status_RESTARTING_detailed;
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Starting,
                state))
            {
                return ManageRenneTias.Status_STARTING_detailed;
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Stopping,
                state))
            {
                return ManageRenneTias.Status_STOPPING_detailed;
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Faulted,
                state))
            {
                return ManageRenneTias.Status_FAULTED_detailed;
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Locked,
                state))
            {
                return ManageRenneTias.Status_LOCKED_detailed;
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Stopped,
                state))
            {
                return ManageRenneTias.Status_STOPPED_detailed;
            }

            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Running,
                state))
            {
                return ManageRenneTias.Status_RUNNING_detailed;
            }

            // Empty is tested last, so its text shows only when no other listed flag matched.
            if (ServerStateHelper.IsIn(
                RenneTiaStatus.Empty,
                state))
            {
                return BrandStringFormatter.Convert(
                    ManageRenneTias.Status_EMPTY_detailed, Brand.Brand_rennetia);
            }

            // Reached only when none of the fifteen tested flags is fully contained in state.
            return string.Empty;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    /// <summary>
    /// Holds the flag test used by the status converter.
    /// </summary>
    public class ServerStateHelper
    {
        public static bool IsIn(
            RenneTiaStatus amI,
            RenneTiaStatus inHere)
        {
            // True only when every bit of amI is also set in inHere: with amI 0100 and inHere
            // 0110, the AND gives 0100, which equals amI, so the result is true; with inHere 0010
            // it gives 0000, so false. A combined amI needs all of its bits, and an amI with no
            // bits is contained in every state.
            return ((amI & inHere) == amI);
        }
    }
}
