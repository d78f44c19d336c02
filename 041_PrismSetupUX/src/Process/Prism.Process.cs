/*
 * Builds the observable list of running processes that the setup UI shows. The constructor calls
 * Populate, which clears the collection and checks each candidate from AllProcesses to keep only
 * the running ones. Without graceful shutdown, every running candidate is added. With graceful
 * shutdown, only prompting ones are added and the rest are killed silently.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Prism.Setup.UX.Resources.Localized;

namespace Prism.Setup.UX.Process
{
    public class PrismProcesses : ObservableCollection<PrismProcess>
    {
        public PrismProcesses(bool isGracefullyShuting)
        {
            WixUx.Model.Engine.Log(LogLevel.Verbose, "PrismProcesses:Populate;");
            Populate(isGracefullyShuting);
        }
        /// <summary>
        /// This is an iterator, so each enumeration builds new PrismProcess objects from localized
        /// names and reads the current launch action again.
        /// </summary>
        public IEnumerable<PrismProcess> AllProcesses { get
        {
            yield return PrismProcess.From(Resources.Localized.Process.process_name_iis_express, false);
            yield return PrismProcess.From(Resources.Localized.Process.process_name_psm, false);
            yield return PrismProcess.From(Resources.Localized.Process.process_name_server, false);
            yield return PrismProcess.From(Resources.Localized.Process.process_name_console, false);
            // The three RenneTia-related processes are checked only when the action isn't an
            // uninstall.
            if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
            {
                yield return PrismProcess.From(Resources.Localized.Process.process_name_Oxygen, false);
                yield return PrismProcess.From(Resources.Localized.Process.process_name_RenneTiaQuery, false);
                yield return PrismProcess.From(Resources.Localized.Process.process_name_RenneTiaManagement, false);
            }
            yield return PrismProcess.From(Resources.Localized.Process.process_name_redis_Server, false);
            yield return PrismProcess.From(Resources.Localized.Process.process_name_manager, Brand.brand_product_manager, true);
            yield return PrismProcess.From(Resources.Localized.Process.process_name_studio, Brand.brand_product_studio, true);
        } }
        public PrismProcess GetProcess(string name)
        {
            // Matches names case-insensitively and returns the first hit, or the default value
            // when nothing matches.
            return this.FirstOrDefault(p=>p.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase));
        }
        public void Populate(bool isGracefullyShuting) 
        {
            // Clearing first lets Populate run again without duplicating entries.
            Clear();
            // ToList takes a single snapshot, so IsRunning is read once per candidate.
            var allRunning = AllProcesses.Where(p=>p.IsRunning).ToList();

            if (!isGracefullyShuting)
            {
                allRunning.ForEach((p) => Add(p));
                return;
            }

            WixUx.Model.Engine.Log(LogLevel.Verbose, "PrismProcesses:getting list;");
            var promptables = allRunning.Where(p => p.IsPrompting).ToList();
            // Except also drops duplicate entries from the result.
            var killables = allRunning.Except(promptables).ToList();

            WixUx.Model.Engine.Log(LogLevel.Verbose, "PrismProcesses:promptables;");
            promptables.ForEach(p => Add(p));
            WixUx.Model.Engine.Log(LogLevel.Verbose, "PrismProcesses: kill silently.;");
            // Killed processes are never added, so the collection then holds only prompting
            // processes.
            killables.ForEach(p => p.TryKillProcess());
        }
    }
}
