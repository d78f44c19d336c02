// Stand-in for the WiX Toolset v3 Burn managed bootstrapper API (BootstrapperCore): the base class of a managed bootstrapper application.
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    /// <summary>
    /// Base of the application Burn hosts. The engine (see <see cref="Engine"/>) sets Engine and Command,
    /// calls Run, and raises these events while it detects, plans and applies.
    /// </summary>
    public abstract class BootstrapperApplication
    {
        public Engine Engine { get; internal set; }

        public Command Command { get; internal set; }

        /// <summary>
        /// Only these events are declared here; the real class has more, such as Startup and
        /// Shutdown.
        /// </summary>
        public event EventHandler<DetectBeginEventArgs> DetectBegin;
        public event EventHandler<DetectRelatedBundleEventArgs> DetectRelatedBundle;
        public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        public event EventHandler<DetectCompleteEventArgs> DetectComplete;
        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        public event EventHandler<PlanMsiFeatureEventArgs> PlanMsiFeature;
        public event EventHandler<PlanPackageCompleteEventArgs> PlanPackageComplete;
        public event EventHandler<PlanCompleteEventArgs> PlanComplete;
        public event EventHandler<ApplyBeginEventArgs> ApplyBegin;
        public event EventHandler<ResolveSourceEventArgs> ResolveSource;
        public event EventHandler<CacheAcquireProgressEventArgs> CacheAcquireProgress;
        public event EventHandler<CacheAcquireCompleteEventArgs> CacheAcquireComplete;
        public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
        public event EventHandler<ProgressEventArgs> Progress;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;

        /// <summary>Burn's UI entry point; returns when the application is done.</summary>
        protected abstract void Run();

        internal void InvokeRun() { Run(); }

        /// <summary>
        /// These raisers are internal, so an application cannot override them; the real class
        /// raises each event from a protected virtual method that a derived application may
        /// override.
        /// </summary>
        internal void OnDetectBegin(DetectBeginEventArgs e) { DetectBegin?.Invoke(this, e); }
        internal void OnDetectRelatedBundle(DetectRelatedBundleEventArgs e) { DetectRelatedBundle?.Invoke(this, e); }
        internal void OnDetectPackageComplete(DetectPackageCompleteEventArgs e) { DetectPackageComplete?.Invoke(this, e); }
        internal void OnDetectComplete(DetectCompleteEventArgs e) { DetectComplete?.Invoke(this, e); }
        internal void OnPlanPackageBegin(PlanPackageBeginEventArgs e) { PlanPackageBegin?.Invoke(this, e); }
        internal void OnPlanMsiFeature(PlanMsiFeatureEventArgs e) { PlanMsiFeature?.Invoke(this, e); }
        internal void OnPlanPackageComplete(PlanPackageCompleteEventArgs e) { PlanPackageComplete?.Invoke(this, e); }
        internal void OnPlanComplete(PlanCompleteEventArgs e) { PlanComplete?.Invoke(this, e); }
        internal void OnApplyBegin(ApplyBeginEventArgs e) { ApplyBegin?.Invoke(this, e); }
        internal void OnResolveSource(ResolveSourceEventArgs e) { ResolveSource?.Invoke(this, e); }
        internal void OnCacheAcquireProgress(CacheAcquireProgressEventArgs e) { CacheAcquireProgress?.Invoke(this, e); }
        internal void OnCacheAcquireComplete(CacheAcquireCompleteEventArgs e) { CacheAcquireComplete?.Invoke(this, e); }
        internal void OnExecuteMsiMessage(ExecuteMsiMessageEventArgs e) { ExecuteMsiMessage?.Invoke(this, e); }
        internal void OnExecuteProgress(ExecuteProgressEventArgs e) { ExecuteProgress?.Invoke(this, e); }
        internal void OnProgress(ProgressEventArgs e) { Progress?.Invoke(this, e); }
        internal void OnError(ErrorEventArgs e) { Error?.Invoke(this, e); }
        internal void OnApplyComplete(ApplyCompleteEventArgs e) { ApplyComplete?.Invoke(this, e); }
    }
}
