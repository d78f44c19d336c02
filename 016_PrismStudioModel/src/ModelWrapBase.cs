/*
 * Wraps a required non-null underlying model and exposes it until disposal. On disposal the
 * reference is reset to its default and the object is marked disposed, so subclasses must check
 * disposal before using UnderlyingModel.
 */
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;

namespace Prism.StudioModel
{
    public abstract class ModelWrapBase<TUnderlyingModel> : ModelBase
    {
        protected ModelWrapBase(TUnderlyingModel underlyingModel) : base()
        {
            PrismNullArgumentException.VerifyNotNull(underlyingModel, "underlyingModel");

            UnderlyingModel = underlyingModel;
        }

        internal abstract void UpdateUI();

        public TUnderlyingModel UnderlyingModel { get; private set; }

        public override void Dispose()
        {
            UnderlyingModel = default(TUnderlyingModel);
            base.Dispose();
        }
    }
}
