/*
 * Typed user record over a dynamic model: each property reads the attribute of the same name with
 * GetString, GetBool or Get and writes it with Set. The permission checks read flags from the
 * rules object, and an administrator passes each Can check. Trim produces an object without the
 * password and other credential attributes, and ToString shows the email.
 */
using System;
using System.Dynamic;

namespace Prism.Web.AppServices.StorageLogic.ORM.Models
{
    public class ORMUserModel : ORMModelBase, IUserModel
    {
        public ORMUserModel(Object model)
            : base(model)
		{
		}

        #region IUserModel implementation

        public String department { get { return DynamicModel.GetString("department"); } set { DynamicModel.Set("department", value); } }
        public String jobtitle { get { return DynamicModel.GetString("jobtitle"); } set { DynamicModel.Set("jobtitle", value); } }
        public String gender { get { return DynamicModel.GetString("gender"); } set { DynamicModel.Set("gender", value); } }
        public dynamic rules { get { return DynamicModel.Get("rules"); } set { DynamicModel.Set("rules", value); } }
        public Object authentication { get { return DynamicModel.Get("authentication"); } set { DynamicModel.Set("authentication", value); } }
        public String id { get { return DynamicModel.GetString("id"); } set { DynamicModel.Set("id", value); } }
        public String firstname { get { return DynamicModel.GetString("firstname"); } set { DynamicModel.Set("firstname", value); } }
        public String lastname { get { return DynamicModel.GetString("lastname"); } set { DynamicModel.Set("lastname", value); } }
        public String username { get { return DynamicModel.GetString("username"); } set { DynamicModel.Set("username", value); } }
        public String password { get { return DynamicModel.GetString("password"); } set { DynamicModel.Set("password", value); } }
        public String email { get { return DynamicModel.GetString("email"); } set { DynamicModel.Set("email", value); } }
        public Boolean? active { get { return DynamicModel.GetBool("active"); } set { DynamicModel.Set("active", value); } }
        public String lp { get { return DynamicModel.GetString("lp"); } set { DynamicModel.Set("lp", value); } }
        
        /// <summary>
        /// Comparing with true makes a null or missing flag count as false; rules must be set,
        /// since GetBool is called on it.
        /// </summary>
        public Boolean IsAdministrator() { return rules.GetBool("admin") == true;}
        /// <summary>
        /// For example, rules with canDelete false and admin true give true, because the admin
        /// check is the fallback.
        /// </summary>
        public Boolean CanDelete(){return rules.GetBool("canDelete") == true || IsAdministrator();}
        public Boolean CanShare() { return rules.GetBool("canShare") == true || IsAdministrator(); }
        public Boolean CanEdit() { return rules.GetBool("canEdit") == true || IsAdministrator(); }

        /// <summary>
        /// Attribute names that Trim removes before a user object is handed out.
        /// </summary>
        protected static readonly String[] TrimmedAttributes = new [] {"password", "loginattempts", "ismd5password", "passwordrecoverydigest", "accountactivationdigest"};
            
        public Object Trim() {
            // The removal is applied to the result of DynamicModel.Clone(), not to DynamicModel
            // itself, and that result is returned.
            return DynamicModel.Clone().RemoveProperties(TrimmedAttributes);
        }

        public override String ToString()
        {
            // Returns null when the model holds no email.
            return email;
        }
        #endregion
    }
}
