/*
 * Wraps a LevelConsumerMethod delegate as an ILevelConsumer, forwarding the arguments of every
 * OnNewLevel call to it in the same order.
 */
using Prism.Runtime.UAS.Providers.MetaDataConsumers;
using Prism.Runtime.UAS.Providers.MetaDataInformation;

namespace Prism.Libraries.QuestionComposition.Data.MetaDataConsumers
{
	internal sealed class LevelConsumer : ILevelConsumer
	{
		private LevelConsumerMethod method;

		public LevelConsumer(LevelConsumerMethod method)
		{
			// There is no null check, so a null delegate fails only when OnNewLevel is called.
			this.method = method;
		}

		public void OnNewLevel(string levelName, string levelUniqueName, string levelCaption, long levelOrdinal, int levelType, string baseColumn)
		{
			method(levelName, levelUniqueName, levelCaption, levelOrdinal, levelType, baseColumn);
		}
	}
}
