/*
 * Resolves a calculated member from data source, dimension and member ids, through the assignable
 * bridge when one is set and otherwise from the metadata cache singleton.
 */
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSourceManager.Cache
{
	public static class CacheGateway
	{
		private static ICacheBridge _bridge;
		public static ICacheBridge Bridge
		{
			get
			{
				return _bridge;
			}
			set
			{
				_bridge = value;
			}
		}

		public static CalculatedMember GetCalculation(string dsdid, string dimid, string mid)
		{
			if (_bridge != null)
				return _bridge.GetCalculation(dsdid, dimid, mid);
			return MetadataCache.Instance.GetCalculatedMeasure(dsdid, dimid, mid);
		}
	}
}
