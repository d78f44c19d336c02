/*
 * A menu item that carries a member expression, uses its caption and unique ID, and passes the
 * expression to a MemberExpHandler when executed. The isState flag makes the item a state control
 * that stays open; all other items collapse on click. The second constructor leaves both the
 * expression and the handler unset, so its items deliver nothing unless a derived type overrides
 * execution.
 */
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices.iMenu.Resources;

namespace LanveRel.IntelliAppServices.iMenu.Items.Metadata
{
    public class MemberExpItem : iItem
    {
        private IMemberExpression _memberExp;
        private MemberExpHandler _memberExpHandler;

        /// <summary>
        /// memberExp.Caption is read in the base call before the null check runs. A null expression
        /// therefore throws NullReferenceException instead of the argument exception.
        /// </summary>
        public MemberExpItem(Environment env, IMemberExpression memberExp, bool isState, MemberExpHandler resultHandler)
            : base(env, memberExp.Caption, memberExp.UniqueID)
        {
            PrismNullArgumentException.VerifyNotNull(memberExp, "memberExp");

            _memberExp = memberExp;
            _memberExpHandler = resultHandler;
            this.IsStateControl = isState;
            this.AutoCollapsOnClick = !isState;
        }
        public MemberExpItem(Environment env, string caption, string id, bool isState)
            : base(env, caption, id)
        {
            this.IsStateControl = isState;
            this.AutoCollapsOnClick = !isState;
        }

        public IMemberExpression MemberExpression
        {
            get { return _memberExp; }
        }

        protected override void ExecutionBody()
        {
            // Without a handler, executing the item does nothing.
            if (_memberExpHandler != null)
                _memberExpHandler(MemberExpression);
        }
    }
}
