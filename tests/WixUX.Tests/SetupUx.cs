using System;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Prism.Setup.UX;
using Prism.Setup.UX.Converter;
using Prism.Setup.UX.Resources.Localized;
using Prism.Setup.UX.View;
using Prism.Setup.UX.ViewModel;
using Xunit;

namespace WixUX.Tests
{
    public class SetupUx
    {
        // Burn loads the application its assembly names and calls Run on its own thread; Burn
        // ends that thread's dispatcher once the application has quit or the test has seen enough.
        static RootViewModel Run(LaunchAction action, Display display, Func<RootViewModel, bool> until, out int? exitCode)
        {
            var engine = Engine.Load(typeof(WixUx).Assembly, new Command(action, display, RelationType.None));
            engine.AddPackage("Prism.Setup", PackageState.Present, "ProductFeature");
            // the bundle's variables
            engine.StringVariables["websitePortVar"] = "8081";
            engine.StringVariables["webSiteNameVar"] = "Prism";
            engine.StringVariables["oxygenPortVar"] = "8000";
            engine.StringVariables["Privileged"] = "1";
            engine.StringVariables["MbaNetfxPackageId"] = "NetFx48Web";
            var burn = new Thread(engine.Run);
            burn.Start();
            // Run keeps the dispatcher of its thread once the view model has detected
            for (int i = 0; i < 600 && engine.ExitCode == null && !(WixUx.Dispatcher != null && WixUx.Dispatcher == Dispatcher.FromThread(burn) && until((RootViewModel)WixUx.View.DataContext)); i++)
                Thread.Sleep(100);
            Dispatcher.FromThread(burn)?.InvokeShutdown();
            Assert.True(burn.Join(10000));
            Assert.IsType<WixUx>(WixUx.Model.Bootstrapper);
            exitCode = engine.ExitCode;
            return (RootViewModel)WixUx.View.DataContext;
        }

        [Fact]
        public void SilentUninstallDetectsPlansAndApplies()
        {
            var root = Run(LaunchAction.Uninstall, Display.None, r => false, out int? exitCode);
            Assert.Equal(InstallationState.Uninstaled, root.InstallationViewModel.State);
            Assert.Equal(0, exitCode);
        }

        // The full install shows its splash and opens on the welcome step.
        [Fact]
        public void FullInstallOpensOnTheWelcomeStep()
        {
            var root = Run(LaunchAction.Install, Display.Full, r => r.InstallationViewModel.State == InstallationState.PreWelcomeScreen, out int? exitCode);
            Assert.Equal(InstallationState.PreWelcomeScreen, root.InstallationViewModel.State);
            Assert.Equal(0, exitCode);
        }

        // The user continues from the welcome step and modifies the installed bundle: planning asks
        // the feature tree for each MSI feature and the plan is applied, as the user's clicks run
        // on the window's dispatcher.
        [Fact]
        public void FullInstallModifyPlansFeaturesFromTheTree()
        {
            string savedSelection = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Brand.brand_company) + @"\" + Brand.brand_product + "Feature.xml";
            File.Delete(savedSelection);
            var root = Run(LaunchAction.Install, Display.Full, r =>
            {
                var ivm = r.InstallationViewModel;
                if (ivm.State == InstallationState.PreWelcomeScreen && ivm.WelcomeScreenViewModel != null)
                    WixUx.Dispatcher.Invoke((Action)(() => ivm.WelcomeScreenViewModel.ContinueInstallationCommand.Execute(null)), new object[0]);
                else if (ivm.State == InstallationState.DetectedPresent)
                    WixUx.Dispatcher.Invoke((Action)(() => ivm.ModifyCommand.Execute(null)), new object[0]);
                return ivm.State == InstallationState.Applied || ivm.State == InstallationState.Failed;
            }, out int? exitCode);
            File.Delete(savedSelection);
            Assert.Equal(InstallationState.Applied, root.InstallationViewModel.State);
        }

        [Fact]
        public void EachStateShowsItsStep()
        {
            var converter = new InstallationStateToControlConverter();
            Assert.IsType<WelcomeUserControl>(converter.Convert(InstallationState.DetectedAbsent, typeof(object), null, null));
            Assert.IsType<RepairUserControl>(converter.Convert(InstallationState.DetectedPresent, typeof(object), null, null));
            Assert.IsType<InstallationFailedUserControl>(converter.Convert(InstallationState.Failed, typeof(object), null, null));
        }
    }
}
