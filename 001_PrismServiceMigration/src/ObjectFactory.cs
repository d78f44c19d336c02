using System.Dynamic;

namespace Prism.Service.Migration
{
    /// <summary>
    /// Dynamic factory of the web style objects: calling <c>name(args)</c> makes a new dobject of
    /// class <c>name</c> filled from the arguments (the behaviour of 032's newd).
    /// </summary>
    internal class ObjectFactory : dobject
    {
        public ObjectFactory() : base("ObjectFactory", new IBehavior[] { new ObjectFactoryBehavior() }) { }
    }
}
