/*
 * Wraps the bootstrapper engine and the Application object for the view models. It exposes bundle
 * variables as typed getters and setters and forwards plan, apply and logging calls to the engine.
 * It routes work and shutdown to the UI dispatcher and subscribes one handler object to the engine
 * events. The constructor writes the command-line choices into bundle variables at once, so later
 * reads of INSTALLFOLDER and DTICONNEEDED see them. Application.Run passes FinalResult to
 * Engine.Quit after the dispatcher stops.
 */
using System;
using System.Windows;
using IWin32Window = System.Windows.Forms.IWin32Window;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using DorreRel.Utilities;

namespace DorreRel.Models
{
    public class BootstrapperApplicationModel
    {
        private DorreRel.Application bsa;
        private Engine engine;

        public IWin32Window Window { get; private set; }
        public bool Quiet { get; private set; }
        /// <summary>
        /// Stays 0 unless set. Application.Run quits with this value once the dispatcher has been
        /// shut down.
        /// </summary>
        public int FinalResult { get; set; }

        /// <summary>
        /// bsa must already have its Engine. The view models get Window from here, but its Handle
        /// is set only after this constructor returns.
        /// </summary>
        public BootstrapperApplicationModel(DorreRel.Application bsa, string installDir, bool dtIconNeeded, bool quiet) {
            this.Window = bsa;
            this.bsa = bsa;
            this.engine = bsa.Engine;
            this.Quiet = quiet;
            // A null installDir means no valid switch was given, so INSTALLFOLDER keeps the
            // bundle's value.
            if (installDir != null) {
                this.SetInstallFolder(installDir);
            }
            // Always written, as 1 or 0, so DTICONNEEDED reflects the nodticon switch even when
            // that switch is absent.
            this.SetDesktopIconNeeded(dtIconNeeded);
        }

        public Version GetBundleVersion() {
            return this.bsa.GetVersionVariable("WixBundleVersion");
        }

        /// <summary>
        /// A missing variable reads as 0, so in that case this returns false.
        /// </summary>
        public bool IsBundleInstalled() {
            return this.bsa.GetNumericVariable("WixBundleInstalled") == 1;
        }

        /// <summary>
        /// Like the other string getters, this returns an empty string when the variable is missing
        /// or empty, and a formatted value otherwise.
        /// </summary>
        public string GetInstallFolder() {
            return this.bsa.GetStringVariable("INSTALLFOLDER");
        }

        public void SetInstallFolder(string folder) {
            this.bsa.SetStringVariable("INSTALLFOLDER", folder);
        }

        public void SetDesktopIconNeeded(bool needed) {
            this.bsa.SetNumericVariable("DTICONNEEDED", needed ? 1 : 0);
        }

        public string GetJvmProgramPath() {
            return this.bsa.GetStringVariable("JVMPROGRAMPATH");
        }

        public string GetJvmLibraryPaths() {
            return this.bsa.GetStringVariable("JVMLIBRARYPATHS");
        }

        public string GetAppMainClass() {
            return this.bsa.GetStringVariable("APPMAINCLASS");
        }

        public string GetBackgroundSource() {
            return this.bsa.GetStringVariable("BACKGROUNDSOURCE");
        }

        public string GetBundleName() {
            return this.bsa.GetStringVariable("WixBundleName");
        }

        public string GetLicenseFileName() {
            return this.bsa.GetStringVariable("LicenseFileName");
        }

        public string GetReleaseFileName() {
            return this.bsa.GetStringVariable("ReleaseFileName");
        }

        public string GetUpdUsbDriverCmd() {
            return this.bsa.GetStringVariable("UpdUsbDriverCmd");
        }

        public string GetBundleTag() {
            return this.bsa.GetStringVariable("WixBundleTag");
        }

        public string GetBundleUpgradeCode() {
            return this.bsa.GetStringVariable("BundleUpgradeCode");
        }

        public string GetReleaseBaseName() {
            return this.bsa.GetStringVariable("ReleaseBaseName");
        }

        /// <summary>
        /// Must be called before ApplyAction, which carries out the plan this call builds. The
        /// engine reports planning through the Plan events.
        /// </summary>
        public void PlanAction(LaunchAction action) {
            this.engine.Plan(action);
        }

        public void ApplyAction() {
            // Passes the main view's handle as the parent window. Application.Run creates that
            // handle before detection starts.
            this.engine.Apply(this.bsa.Handle);
        }

        public void LogMessage(string message) {
            this.engine.Log(LogLevel.Standard, message);
        }

        /// <summary>
        /// Ends the Dispatcher.Run call in Application.Run, which then quits the engine with
        /// FinalResult, so set FinalResult first.
        /// </summary>
        public void InvokeShutdown() {
            this.bsa.Dispatcher.InvokeShutdown();
        }

        public void InvokeAction(Action action, params object[] args) {
            // Dispatcher.Invoke runs the action on the UI thread and waits for it to finish. This
            // lets callers on other threads update view-model state that is bound to the UI.
            this.bsa.Dispatcher.Invoke(action, args);
        }

        /// <summary>
        /// Each call adds the handler's methods again, so calling this twice makes every event
        /// reach the handler twice, and nothing here unsubscribes them. It must run before the
        /// engine phase whose events the handler needs, for example before Engine.Detect for the
        /// detect events.
        /// </summary>
        public void InitEventHandler(IBootStrapperEventHandler handler) {
            this.bsa.LaunchApprovedExeComplete += handler.LaunchApprovedExeComplete;
            this.bsa.PlanMsiFeature += handler.PlanMsiFeature;
            this.bsa.PlanTargetMsiPackage += handler.PlanTargetMsiPackage;
            this.bsa.PlanCompatiblePackage += handler.PlanCompatiblePackage;
            this.bsa.PlanPackageBegin += handler.PlanPackageBegin;
            this.bsa.PlanRelatedBundle += handler.PlanRelatedBundle;
            this.bsa.PlanBegin += handler.PlanBegin;
            this.bsa.DetectComplete += handler.DetectComplete;
            this.bsa.DetectPackageComplete += handler.DetectPackageComplete;
            this.bsa.DetectMsiFeature += handler.DetectMsiFeature;
            this.bsa.DetectTargetMsiPackage += handler.DetectTargetMsiPackage;
            this.bsa.PlanPackageComplete += handler.PlanPackageComplete;
            this.bsa.DetectRelatedMsiPackage += handler.DetectRelatedMsiPackage;
            this.bsa.DetectPackageBegin += handler.DetectPackageBegin;
            this.bsa.DetectRelatedBundle += handler.DetectRelatedBundle;
            this.bsa.DetectPriorBundle += handler.DetectPriorBundle;
            this.bsa.DetectUpdateComplete += handler.DetectUpdateComplete;
            this.bsa.DetectUpdate += handler.DetectUpdate;
            this.bsa.DetectUpdateBegin += handler.DetectUpdateBegin;
            this.bsa.DetectForwardCompatibleBundle += handler.DetectForwardCompatibleBundle;
            this.bsa.DetectBegin += handler.DetectBegin;
            this.bsa.SystemShutdown += handler.SystemShutdown;
            this.bsa.Shutdown += handler.Shutdown;
            this.bsa.DetectCompatiblePackage += handler.DetectCompatiblePackage;
            this.bsa.PlanComplete += handler.PlanComplete;
            this.bsa.ApplyBegin += handler.ApplyBegin;
            this.bsa.ApplyPhaseCount += handler.ApplyPhaseCount;
            this.bsa.ExecutePackageComplete += handler.ExecutePackageComplete;
            this.bsa.ExecuteFilesInUse += handler.ExecuteFilesInUse;
            this.bsa.ExecuteMsiMessage += handler.ExecuteMsiMessage;
            this.bsa.Progress += handler.Progress;
            this.bsa.Error += handler.Error;
            this.bsa.ExecutePatchTarget += handler.ExecutePatchTarget;
            this.bsa.ExecutePackageBegin += handler.ExecutePackageBegin;
            this.bsa.ExecuteBegin += handler.ExecuteBegin;
            this.bsa.CacheComplete += handler.CacheComplete;
            this.bsa.CachePackageComplete += handler.CachePackageComplete;
            this.bsa.CacheVerifyComplete += handler.CacheVerifyComplete;
            this.bsa.CacheVerifyBegin += handler.CacheVerifyBegin;
            this.bsa.CacheAcquireComplete += handler.CacheAcquireComplete;
            this.bsa.ResolveSource += handler.ResolveSource;
            this.bsa.CacheAcquireProgress += handler.CacheAcquireProgress;
            this.bsa.CacheAcquireBegin += handler.CacheAcquireBegin;
            this.bsa.CachePackageBegin += handler.CachePackageBegin;
            this.bsa.CacheBegin += handler.CacheBegin;
            this.bsa.UnregisterComplete += handler.UnregisterComplete;
            this.bsa.UnregisterBegin += handler.UnregisterBegin;
            this.bsa.RegisterComplete += handler.RegisterComplete;
            this.bsa.RegisterBegin += handler.RegisterBegin;
            this.bsa.Elevate += handler.Elevate;
            this.bsa.Startup += handler.Startup;
            this.bsa.ExecuteComplete += handler.ExecuteComplete;
            this.bsa.LaunchApprovedExeBegin += handler.LaunchApprovedExeBegin;
            this.bsa.RestartRequired += handler.RestartRequired;
            this.bsa.ExecuteProgress += handler.ExecuteProgress;
            this.bsa.ApplyComplete += handler.ApplyComplete;
        }
    }
}
