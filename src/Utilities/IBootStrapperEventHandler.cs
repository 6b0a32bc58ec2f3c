/*
 * Declares one handler for each callback of the WiX bootstrapper engine, each shaped as (object
 * sender, TArgs args) like EventHandler<TArgs>, so one implementer can be subscribed to every
 * event at once. The engine raises them in phases: Startup first, then Detect, Plan and Apply,
 * each opened by its Begin event and closed by its Complete event, and Shutdown last. With
 * BurnEngine, Program raises Startup before the engine loop runs and Shutdown after Run returns.
 * In between, each of Detect, Plan and Apply raises only its Begin and Complete pair.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace DorreRel.Utilities
{
    /// <summary>
    /// Receives every engine event. BootstrapperApplicationModel.InitEventHandler subscribes each
    /// member to the event of the same name.
    /// </summary>
    public interface IBootStrapperEventHandler
    {
        void LaunchApprovedExeComplete(object sender, LaunchApprovedExeCompleteArgs args);
        void PlanMsiFeature(object sender, PlanMsiFeatureEventArgs args);
        void PlanTargetMsiPackage(object sender, PlanTargetMsiPackageEventArgs args);
        void PlanCompatiblePackage(object sender, PlanCompatiblePackageEventArgs args);
        void PlanPackageBegin(object sender, PlanPackageBeginEventArgs args);
        void PlanRelatedBundle(object sender, PlanRelatedBundleEventArgs args);
        void PlanBegin(object sender, PlanBeginEventArgs args);
        void DetectComplete(object sender, DetectCompleteEventArgs args);
        void DetectPackageComplete(object sender, DetectPackageCompleteEventArgs args);
        void DetectMsiFeature(object sender, DetectMsiFeatureEventArgs args);
        void DetectTargetMsiPackage(object sender, DetectTargetMsiPackageEventArgs args);
        void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs args);
        void DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs args);
        void DetectPackageBegin(object sender, DetectPackageBeginEventArgs args);
        void DetectRelatedBundle(object sender, DetectRelatedBundleEventArgs args);
        void DetectPriorBundle(object sender, DetectPriorBundleEventArgs args);
        void DetectUpdateComplete(object sender, DetectUpdateCompleteEventArgs args);
        void DetectUpdate(object sender, DetectUpdateEventArgs args);
        void DetectUpdateBegin(object sender, DetectUpdateBeginEventArgs args);
        void DetectForwardCompatibleBundle(object sender, DetectForwardCompatibleBundleEventArgs args);
        /// <summary>
        /// BurnEngine reports the bundle as installed here only when WixBundleInstalled reads as
        /// the number 1. An unset variable, 0, 2 or text that does not parse all give false.
        /// </summary>
        void DetectBegin(object sender, DetectBeginEventArgs args);
        /// <summary>
        /// Comes from the operating system ending the session. Shutdown, below, instead ends the BA
        /// once the engine loop has stopped.
        /// </summary>
        void SystemShutdown(object sender, SystemShutdownEventArgs args);
        void Shutdown(object sender, ShutdownEventArgs args);
        void DetectCompatiblePackage(object sender, DetectCompatiblePackageEventArgs args);
        void PlanComplete(object sender, PlanCompleteEventArgs args);
        void ApplyBegin(object sender, ApplyBeginEventArgs args);
        void ApplyPhaseCount(object sender, ApplyPhaseCountArgs args);
        void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs args);
        void ExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs args);
        void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs args);
        void Progress(object sender, ProgressEventArgs args);
        /// <summary>
        /// The full name keeps this signature unambiguous if an implementing file also imports
        /// another ErrorEventArgs, such as System.IO's.
        /// </summary>
        void Error(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs args);
        void ExecutePatchTarget(object sender, ExecutePatchTargetEventArgs args);
        void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs args);
        void ExecuteBegin(object sender, ExecuteBeginEventArgs args);
        void CacheComplete(object sender, CacheCompleteEventArgs args);
        void CachePackageComplete(object sender, CachePackageCompleteEventArgs args);
        void CacheVerifyComplete(object sender, CacheVerifyCompleteEventArgs args);
        void CacheVerifyBegin(object sender, CacheVerifyBeginEventArgs args);
        void CacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs args);
        void ResolveSource(object sender, ResolveSourceEventArgs args);
        void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs args);
        void CacheAcquireBegin(object sender, CacheAcquireBeginEventArgs args);
        void CachePackageBegin(object sender, CachePackageBeginEventArgs args);
        void CacheBegin(object sender, CacheBeginEventArgs args);
        void UnregisterComplete(object sender, UnregisterCompleteEventArgs args);
        void UnregisterBegin(object sender, UnregisterBeginEventArgs args);
        void RegisterComplete(object sender, RegisterCompleteEventArgs args);
        void RegisterBegin(object sender, RegisterBeginEventArgs args);
        void Elevate(object sender, ElevateEventArgs args);
        void Startup(object sender, StartupEventArgs args);
        void ExecuteComplete(object sender, ExecuteCompleteEventArgs args);
        void LaunchApprovedExeBegin(object sender, LaunchApprovedExeBeginArgs args);
        void RestartRequired(object sender, RestartRequiredEventArgs args);
        void ExecuteProgress(object sender, ExecuteProgressEventArgs args);
        /// <summary>
        /// BurnEngine raises this straight after ApplyBegin with status 0 and ApplyRestart.None. A
        /// handler therefore sees success and no restart request, with no Register, Cache or
        /// Execute event in between.
        /// </summary>
        void ApplyComplete(object sender, ApplyCompleteEventArgs args);
    }
}
