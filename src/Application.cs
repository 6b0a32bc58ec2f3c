/*
 * Acts as the installer's bootstrapper UI. Without administrator rights, Run relaunches the
 * bundle's source executable elevated with the same switches, waits for it and quits with its exit
 * code. With those rights, it reads the uninstall, installdir, nodticon and quiet switches, builds
 * the model and main view, and starts detection. It then pumps the WPF dispatcher until the model
 * shuts it down, and quits with the model's FinalResult.
 */
using System;
using System.Security.Principal;
using System.Diagnostics;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using DorreRel.Models;
using DorreRel.Views;
using DorreRel.ViewModels;

[assembly: BootstrapperApplication(typeof(DorreRel.Application))]

namespace DorreRel
{
    /// <summary>
    /// Implements IWin32Window so the model can hand this object out as an owner window; Handle
    /// stays zero until Run creates the main view's handle.
    /// </summary>
    public class Application : BootstrapperApplication, System.Windows.Forms.IWin32Window
    {
        public IntPtr Handle { get; private set; }
        public Dispatcher Dispatcher { get; private set; }

        protected override void Run()
        {
            if (System.Windows.Application.ResourceAssembly == null) {
                System.Windows.Application.ResourceAssembly = typeof(MainView).Assembly;
            }
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (!principal.IsInRole(WindowsBuiltInRole.Administrator)) {
                int exitCode;

                try {
                    var args = "";

                    var prevArg = "";
                    // Rebuilds the command line, without the program path that comes first. The
                    // value after l or log gets a "_2" suffix so each instance keeps its own log,
                    // e.g. C:\logs\setup.log becomes C:\logs\setup_2.log.
                    foreach (var arg in Environment.GetCommandLineArgs().Skip(1)) {
                        var newarg = arg;
                        if (prevArg.Equals("l") || prevArg.Equals("log")) {
                            newarg = Path.Combine(Path.GetDirectoryName(arg), Path.GetFileNameWithoutExtension(arg) + "_2" + Path.GetExtension(arg));
                        }
                        // Strips the leading switch character, so /log and -log both become log.
                        // An argument that starts with burn. after stripping is left out of the
                        // new command line, but it still becomes prevArg.
                        prevArg = arg.Substring(1);
                        // Values containing spaces are wrapped in quotes again, because the parsed
                        // arguments no longer carry their original quotes.
                        args += (prevArg.StartsWith("burn.") ? "" : (args.Length > 0 ? " " : "") + (newarg.Contains(" ") ? "\"" + newarg + "\"" : newarg));
                    }

                    // The runas verb asks Windows to start the process elevated. WaitForExit keeps
                    // this instance running so it can pass on the child's exit code.
                    var processInfo = new ProcessStartInfo
                    {
                        FileName = this.GetStringVariable("WixBundleSourceProcessPath"),
                        Arguments = args,
                        Verb = "runas",
                    };
                    var process = new Process();
                    process.StartInfo = processInfo;
                    process.Start();
                    process.WaitForExit();

                    exitCode = process.ExitCode;
                }
                catch (Exception) {
                    // Any failure to start or wait for the process, for example a refused
                    // elevation, is reported to the engine as -1.
                    exitCode = -1;
                }
                this.Engine.Quit(exitCode);
            }
            else {

                var isUninstall = false;
                var isQuiet = false;
                var nextIsInstallDir = false;
                string installDir = null;
                var dtIconNeeded = true;

                // This loop includes the program path as well. Each switch is matched without its
                // first character.
                foreach (var arg in Environment.GetCommandLineArgs()) {
                    if (nextIsInstallDir) {
                        nextIsInstallDir = false;
                        var isValid = true;
                        try {
                            new FileInfo(arg);
                        }
                        catch (Exception) {
                            isValid = false;
                        }
                        // An installdir value is used only if it parses as a path, is not an
                        // existing file, and is either missing or an empty directory. For example,
                        // a folder that already holds files is ignored, and INSTALLFOLDER keeps
                        // the bundle's value.
                        if (isValid && !File.Exists(arg) && (!Directory.Exists(arg) || (Directory.GetFileSystemEntries(arg).Length == 0))) {
                            installDir = arg;
                        }
                    }
                    else if (arg.Substring(1).Equals("uninstall")) {
                        isUninstall = true;
                    }
                    else if (arg.Substring(1).Equals("installdir")) {
                        nextIsInstallDir = true;
                    }
                    else if (arg.Substring(1).Equals("nodticon")) {
                        dtIconNeeded = false;
                    }
                    else if (arg.Substring(1).Equals("quiet")) {
                        isQuiet = true;
                    }
                }

                // Captured before the model is built, since the model's InvokeAction and
                // InvokeShutdown go through it.
                this.Dispatcher = Dispatcher.CurrentDispatcher;
                var model = new BootstrapperApplicationModel(this, installDir, dtIconNeeded, isQuiet);
                var view = new MainView(new MainViewModel(model, isUninstall));
                // EnsureHandle creates the window handle without showing the window, so
                // ApplyAction has a parent handle in quiet mode too.
                this.Handle = new WindowInteropHelper(view).EnsureHandle();
                Engine.Detect();
                if (!isQuiet) {
                    view.Show();
                }
                // Blocks until the model calls InvokeShutdown. FinalResult must be set by then,
                // because it becomes the exit code.
                Dispatcher.Run();
                Engine.Quit(model.FinalResult);
            }
        }

        public Version GetVersionVariable(string name) {
            return Engine.VersionVariables[name];
        }

        public long GetNumericVariable(string name) {
            return Engine.NumericVariables.Contains(name) ? Engine.NumericVariables[name] : 0;
        }

        public void SetNumericVariable(string name, long value) {
            Engine.NumericVariables[name] = value;
        }

        public string GetStringVariable(string name) {
            var val = Engine.StringVariables.Contains(name) ? Engine.StringVariables[name] : "";
            // A missing or empty value gives an empty string. Any other value goes through the
            // engine's FormatString, which expands variable references inside it.
            return val.Length > 0 ? Engine.FormatString(val) : "";
        }

        public void SetStringVariable(string name, string value) {
            Engine.StringVariables[name] = value;
        }
    }
}
