/*
 * Turns a server status into the colour and the localized text shown for it. Both converters test
 * the flags in the same order: busy states, then errors, then locked and stopped, then running,
 * then empty. Because of this, the colour and the text for one state come from the same group.
 * Each converter keeps a shared Instance for use from bindings, and both convert in one direction
 * only.
 */
using System;
using System.Globalization;
using System.Windows.Media;
using System.Windows.Data;
using RenneTia.Shared.Types;
using LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.Abacus.UI.Management.RenneTias.Views
{
    public class ServerStateToBrushConverter : IValueConverter
    {
        #region Fields

        /// <summary>
        /// The converter has no instance fields, so one object can serve every binding.
        /// </summary>
        public static readonly ServerStateToBrushConverter Instance = new ServerStateToBrushConverter();

        #endregion Fields

        #region Implementation

        /// <summary>
        /// Tests run in priority order and a state may have several flags set, so the first
        /// matching group decides the color: a busy flag wins over an error, an error over locked
        /// or stopped. A value that is not an RenneTiaStatus throws on the cast.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, a state with both Processing and Faulted set is drawn RoyalBlue, and
            // one with Running and Locked is drawn OrangeRed. Empty shares OrangeRed with locked
            // and stopped, and a state with none of the tested flags is Black.
            RenneTiaStatus state = (RenneTiaStatus)value;

            if (ServerStateHelper.IsIn(RenneTiaStatus.Deleting, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.Processing, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.Restarting, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.EngineStarting, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.EngineStopping, state)
            )
                return Brushes.RoyalBlue;

            else if (
                ServerStateHelper.IsIn(RenneTiaStatus.Bit32OnX64, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.Bit64OnX32, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.BigDateOnNormalDate, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.NormalDateOnBigDate, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.CubeVersionError, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.Faulted, state))
                return Brushes.Red;

            else if (
                ServerStateHelper.IsIn(RenneTiaStatus.Locked, state) ||
                ServerStateHelper.IsIn(RenneTiaStatus.Stopped, state)
                )
                return Brushes.OrangeRed;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.Running, state))
                return Brushes.Green;
            else if (ServerStateHelper.IsIn(RenneTiaStatus.Empty, state))
                return Brushes.OrangeRed;
            else
                return Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is supported, so a binding that writes back throws.
            throw new NotImplementedException();
        }

        #endregion Implementation
    }

    /// <summary>
    /// Gives the localized status text, with one string per flag instead of one colour per group.
    /// </summary>
    public class ServerStateToDisplayConverter : IValueConverter
    {
        #region Fields

        public static readonly ServerStateToDisplayConverter Instance = new ServerStateToDisplayConverter();

        #endregion Fields

        #region Implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As in the brush converter, a value that is not a RenneTiaStatus throws on the cast,
            // and a state with none of the tested flags gives an empty string.
            RenneTiaStatus state = (RenneTiaStatus)value;

            // The first flag found decides the text. With Bit32OnX64 and Faulted both set, the
            // text is Status_BIT32ON64, while the colour is the red shared by the whole error
            // group.
            if (ServerStateHelper.IsIn(RenneTiaStatus.Deleting, state))
                return ManageRenneTias.Status_DELETING;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.Processing, state))
                return ManageRenneTias.Status_PROCESSING;
            else if (ServerStateHelper.IsIn(RenneTiaStatus.Restarting, state))
                return ManageRenneTias.Status_RESTARTING;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.EngineStarting, state))
                return ManageRenneTias.Status_STARTING;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.EngineStopping, state))
                return ManageRenneTias.Status_STOPPING;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.Bit32OnX64, state))
                return ManageRenneTias.Status_BIT32ON64;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.Bit64OnX32, state))
                return ManageRenneTias.Status_BIT64ON32;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.BigDateOnNormalDate, state) )
                return ManageRenneTias.Status_BDONNORMAL;
            else if (ServerStateHelper.IsIn(RenneTiaStatus.NormalDateOnBigDate, state))
                return ManageRenneTias.Status_NORMALONBD;
            else if (ServerStateHelper.IsIn(RenneTiaStatus.CubeVersionError, state))
                return ManageRenneTias.Status_WRONGVERSION;
            else if (ServerStateHelper.IsIn(RenneTiaStatus.Faulted, state))
                return ManageRenneTias.Status_FAULTED;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.Locked, state))
                return ManageRenneTias.Status_LOCKED;
            else if (ServerStateHelper.IsIn(RenneTiaStatus.Stopped, state))
                return ManageRenneTias.Status_STOPPED;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.Running, state))
                return ManageRenneTias.Status_RUNNING;

            else if (ServerStateHelper.IsIn(RenneTiaStatus.Empty, state))
                return ManageRenneTias.Status_EMPTY;
            else
                return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // As with the brush converter, only one-way bindings are supported.
            throw new NotImplementedException();
        }

        #endregion Implementation
    }
}
