/*
 * Gives the generic continuous-format view model a concrete Color type for colour stops. Each
 * constructor forwards its arguments unchanged to the matching base constructor.
 */
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.AES.Host;
using System.Windows.Media;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    /// <summary>
    /// Adds no members, so the expression and stop view models and the model attach logic all come
    /// from ContinuousFormatVM.
    /// </summary>
    public class ContinuousColorFormatVM : ContinuousFormatVM<Color>
    {
        public ContinuousColorFormatVM()
        {
        }

        public ContinuousColorFormatVM(ContinuousDoubleAndColorFormatVM parentViewModel) : base(parentViewModel)
        {
        }

        public ContinuousColorFormatVM(ContinuousColorFormat model) : base(model)
        {
        }

        public ContinuousColorFormatVM(ContinuousColorFormat model, ContinuousDoubleAndColorFormatVM parentViewModel) : base(model, parentViewModel)
        {
        }

        public ContinuousColorFormatVM(ContinuousColorFormat model, Environment env) : base(model, env)
        {
        }

        public ContinuousColorFormatVM(ContinuousColorFormat model, Environment env, ContinuousDoubleAndColorFormatVM parentViewModel) : base(model, env, parentViewModel)
        {
        }
    }
}
