/*
 * Extends MemberExpItem so that it delivers an IMember to a MemberHandler. The member comes either
 * from a live IMember or from a cached wrapper of a calculated member. CreateSimpleMeasureItems
 * builds a measure picker. It lists the document's regular measures under a "Measures" label, then
 * the cached calculated members on the measures dimension under a "Custom Measures" label. Each
 * label is added only when its section has entries, so a document with neither yields an empty
 * list. All items are non-state and share one handler.
 */
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using System;
using System.Collections.Generic;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.iMenu.Items.Metadata
{
    public class MemberItem : MemberExpItem
    {
        private MemberHandler _memberHandler;
        private CachedObjectWrap _cachedMember;

        /// <summary>
        /// The base receives a null handler, so its delivery path stays idle. Execution goes
        /// through _memberHandler in this class's override instead.
        /// </summary>
        public MemberItem(Environment env, IMember member, bool isState, MemberHandler resultHandler)
            : base(env, member, isState, null)
        {
            _memberHandler = resultHandler;
        }
        /// <summary>
        /// member.Caption and member.Key are read before the check, so a null wrapper throws
        /// NullReferenceException. A wrapper that is not a calculated member is rejected with
        /// ArgumentException.
        /// </summary>
        public MemberItem(Environment env, CachedObjectWrap member, bool isState, MemberHandler resultHandler)
            : base(env, member.Caption, member.Key, isState)
        {
            if (!member.IsCalculatedMember)
            {
                throw new ArgumentException("Expecting wrapped CalculatedMember, got " + member.ObjectType);
            }

            _cachedMember = member;
            _memberHandler = resultHandler;
        }

        /// <summary>
        /// The cached wrapper takes precedence over the expression from the base. Each read calls
        /// GetCloneCachedObject again. The "as" cast yields null when the object is not an IMember.
        /// </summary>
        public IMember Member
        {
            get
            {
                if (_cachedMember != null)
                    return _cachedMember.GetCloneCachedObject() as IMember;
                else
                    return this.MemberExpression as IMember;
            }
        }

        public static PrismCustomContextMenuItems CreateSimpleMeasureItems(Environment env, DataSourceDocument dsdoc, MemberHandler resultHandler)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            PrismCustomContextMenuItems output = new PrismCustomContextMenuItems();

            List<IMeasure> measures = DataSourceDocument.GetMeasures(dsdoc);
            int lim = measures.Count;
            if (lim > 0)
            {
                output.Add(new PrismLabelItem("<b>Measures</b>"));
                for (int i = 0; i < lim; i++)
                {
                    output.Add(new LanveRel.IntelliAppServices.iMenu.Items.Metadata.MemberItem(env, measures[i], false, resultHandler));
                }
            }

            // The cache lookup uses three keys: the CalculatedMember type name, the measures
            // dimension's UniqueID and the document's DID.
            CachedObjects cachedMeasures = MetadataCache.Instance.GetWrappedObjectsByDimensionality(typeof(Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember).ToString(), DataSourceDocument.GetMeasuresDimension(dsdoc).UniqueID, dsdoc.DID);
            lim = cachedMeasures.Count;
            if (lim > 0)
            {
                output.Add(new PrismLabelItem("<b>Custom Measures</b>"));
                for (int i = 0; i < lim; i++)
                {
                    output.Add(new LanveRel.IntelliAppServices.iMenu.Items.Metadata.MemberItem(env, cachedMeasures[i], false, resultHandler));
                }
            }

            return output;
        }
        protected override void ExecutionBody()
        {
            if (_memberHandler != null)
                _memberHandler(Member);
        }
    }
}
