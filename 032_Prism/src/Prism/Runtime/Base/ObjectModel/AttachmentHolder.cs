/*
 * Holds one optional IXmlAble attachment on a bindable object, and raises a change notification
 * named "Attachment" only when a different instance is assigned.
 */
using System.Reflection;

namespace Prism.Runtime.Base.ObjectModel
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public abstract class AttachmentHolder : BindableObject, IHoldAttachment
    {
        #region CTOR
        public AttachmentHolder()
            : base(null,null)
        {
        }
        #endregion

        #region Fields

        private IXmlAble _attachment;

        #endregion Fields

        #region Public Properties

        public virtual IXmlAble Attachment
        {
            get
            {
                return _attachment;
            }
            set
            {
                // Interface operands compare by reference here, so assigning the same instance
                // again, or null when it is already null, raises no notification.
                if (value == _attachment)
                {
                    return;
                }
                _attachment = value;
                this.RaisePropertyChanged("Attachment");
            }
        }

        #endregion
    }
}
