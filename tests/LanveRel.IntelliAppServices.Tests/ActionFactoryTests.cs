/*
 * Checks the static action manifest registry. A registered manifest comes back as the same object
 * by its type, and registering that type again throws. An override registered with a null body
 * leaves neither a manifest nor a body.
 */
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.Base.Exceptions;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    // Actions: manifests are registered once per action type and found again by type.
    public class ActionFactoryTests
    {
        /// <summary>
        /// Each test registers its own private type, so the one-manifest-per-type rule cannot make
        /// the two tests depend on each other.
        /// </summary>
        private class RegisteredAction { }
        private class BodilessAction { }

        [Fact]
        public void ManifestIsFoundByTypeAndCannotBeRegisteredTwice()
        {
            var manifest = new ActionManifest(typeof(RegisteredAction), "Go", "goes", "Navigation", null);
            ActionManifest.RegisterManifest(manifest);

            Assert.Same(manifest, ActionFacory.GetManifest(typeof(RegisteredAction)));
            Assert.Throws<KeyAlreadyExistsException>(() => ActionFacory.RegisterAction(new ActionManifest(typeof(RegisteredAction))));
        }

        [Fact]
        public void OverrideWithoutABodyRegistersNothing()
        {
            ActionManifest.RegisterManifest(typeof(BodilessAction), null);

            Assert.Null(ActionFacory.GetManifest(typeof(BodilessAction)));
            Assert.Null(ActionFacory.GetOverriddenExecutionBody(typeof(BodilessAction)));
        }
    }
}
