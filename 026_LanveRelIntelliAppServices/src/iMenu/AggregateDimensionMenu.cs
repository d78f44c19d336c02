/*
 * Builds a context menu of aggregation choices for one dimension. The constructor rejects a null
 * dimension or environment, makes a set of all the dimension's members, and adds the items that
 * AggregateItem.CreateItems produces for that set under the aggregation title.
 */
using System;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.iMenu.Items.Actions;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;

namespace LanveRel.IntelliAppServices.iMenu
{
    public class AggregateDimensionMenu : PrismCustomContextMenuItems
    {
        private Set _set;
        /// <summary>
        /// Kept with the set; the same handler is also given to each created item.
        /// </summary>
        private CMHandler _resultHandler = null;

        public AggregateDimensionMenu(IDimension dimension, Environment env, CMHandler resultHandler)
            : base(
                "EM",
                "EM")
        {
            PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
            PrismNullArgumentException.VerifyNotNull(env, "env");

            _set = SetTools.CreateAllMembersSet(dimension);
            _resultHandler = resultHandler;

            base.Add(AggregateItem.CreateItems(_set, env, null, resultHandler,
                LanveRel.IntelliAppServices.iMenu.Resources.Aggregations.Aggregation_Title));
        }
    }
}
