/*
 * Carries the edge directions a resize started with; Scaler creates it and passes it to ScaleStart
 * handlers.
 */
using System.Windows;
using Prism.Dravovex.Managers.Snapping;

namespace Prism.Dravovex.Managers.Scaling
{
    public class ScaleArgs
    {
        ScaleType _scaletype;

        internal ScaleArgs(ScaleType scaleType)
        {
            _scaletype = scaleType;
        }

        public ScaleType ScaleType 
        {
            get
            {
                return _scaletype;
            }
        }
    }
}
