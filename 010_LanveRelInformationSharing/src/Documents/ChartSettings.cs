/*
 * Holds three chart tooltip delays as environment settings stored under the key IS_ChartSettings,
 * which the constructor passes to the base class along with the host manager and environment type.
 * Each delay is a plain int property marked as a settings property with a Dev default of 497.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Managers.EnvSettings;

namespace LanveRel.InformationSharing.Documents
{
	public class ChartSettings : EnvSettingsBase
	{
		/// <summary>
		/// Hides the base class _Key with the same key string that the constructor passes on.
		/// </summary>
		public new const string _Key = "IS_ChartSettings";
		private int _tooltipDelay;
		private int _tooltipDelay_DuringDataSelection;
		private int _tooltipDelay_FormattingMode;

        public ChartSettings(EnvSettingsManager host, PrismEnvironmentType envType)
            : base(host, envType, "IS_ChartSettings")
        {
            // Only the first delay starts at 497; the other two stay 0 until assigned.
            this._tooltipDelay = 497;
        }

		[EnvSettingsProperty, Prism.Runtime.AES.Managers.EnvSettings.DefaultValue(497, PrismEnvironmentType.Dev)]
		public int TooltipDelay
		{
			get
			{
				return this._tooltipDelay;
			}
			set
			{
				this._tooltipDelay = value;
			}
		}

		[EnvSettingsProperty, Prism.Runtime.AES.Managers.EnvSettings.DefaultValue(497, PrismEnvironmentType.Dev)]
		public int TooltipDelay_DuringDataSelection
		{
			get
			{
				return this._tooltipDelay_DuringDataSelection;
			}
			set
			{
				this._tooltipDelay_DuringDataSelection = value;
			}
		}

		[EnvSettingsProperty, Prism.Runtime.AES.Managers.EnvSettings.DefaultValue(497, PrismEnvironmentType.Dev)]
		public int TooltipDelay_FormattingMode
		{
			get
			{
				return this._tooltipDelay_FormattingMode;
			}
			set
			{
				this._tooltipDelay_FormattingMode = value;
			}
		}
	}
}
