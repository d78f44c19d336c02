/*
 * A process-wide registry that maps string keys to pens. Pens are added with SetPen, which checks
 * both arguments and replaces any pen already stored under the same key. The lookups give null or
 * false on a miss, and a null key throws from the Dictionary.
 */
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Dravovex
{
    public class PensService : BindableObject
    {
        #region Protected Members
        protected PensService() :
            base(SynchronizationContext.Current, Thread.CurrentThread)
        {
        }
        #endregion

        #region Private Members
        #region Fields
        private static Dictionary<string, Pen> _cachedPens = new Dictionary<string, Pen>();
        #endregion
        #endregion

        #region Public Members
        #region Methods
        public static bool TryGetPen(string key, out Pen result)
        {
            result = null;
            _cachedPens.TryGetValue(key, out result);
            // A found entry is never null, because SetPen refuses null pens, so a null result
            // means the key is absent.
            return result != null;
        }
        public static Pen GetPen(string key)
        {
            Pen pen = null;
            _cachedPens.TryGetValue(key, out pen);
            return pen;
        }
        public static Pen SetPen(Pen pen, string key)
        {
            PrismNullArgumentException.VerifyNotNull(pen, "pen");
            PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");
            _cachedPens[key] = pen;
            return pen;
        }
        #endregion
        #endregion

    }
}
