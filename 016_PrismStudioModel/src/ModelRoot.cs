/*
 * Static entry point: Init calls PostInit, which creates the model application once through
 * ModelApp.InitApp.
 */
namespace Prism.StudioModel
{
    public static class ModelRoot
    {
        static ModelRoot()
        {
        }

        public static void Init()
        {
            PostInit();
        }

        public static void PostInit()
        {
            ModelApp.InitApp();
        }
    }
}
