// Stand-in for Burn, the WiX bundle engine, which runs only on Windows. It does the part of the
// engine that DorreRel reaches through BootstrapperCore's Engine, and no more.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Burn
{
    /// <summary>
    /// Holds the bundle variables and runs Detect, Plan and Apply on the engine thread, answering
    /// the BA in Burn's order. Variables keep the type they were set with and convert on reading,
    /// as Burn's do.
    /// </summary>
    public class BurnEngine : IBootstrapperEngine
    {
        private const int E_NOTFOUND = unchecked((int)0x80070490);
        private const int E_MOREDATA = unchecked((int)0x800700EA);
        private const int E_INVALIDARG = unchecked((int)0x80070057);

        private readonly Dictionary<string, object> variables = new Dictionary<string, object>();
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private int exitCode;

        /// <summary>
        /// Receives the engine's answers. It is set by CreateApplication.
        /// </summary>
        public IBootstrapperApplication Application { get; private set; }

        /// <summary>
        /// Creates the BA as Burn's managed host does: the factory finds it through the host
        /// section of this program's config file.
        /// </summary>
        public IBootstrapperApplication CreateApplication()
        {
            var command = new Command();
            Application = new BootstrapperApplicationFactory().Create(this, ref command);
            return Application;
        }

        public void SetVariable(string name, object value)
        {
            lock (variables)
            {
                variables[name] = value;
            }
        }

        /// <summary>
        /// Runs the queued work on the calling thread until Quit, and returns the Quit code.
        /// </summary>
        public int Run()
        {
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                action();
            }
            return exitCode;
        }

        public void Quit(int dwExitCode)
        {
            exitCode = dwExitCode;
            queue.CompleteAdding();
        }

        public void Detect(IntPtr hwndParent)
        {
            queue.Add(() =>
            {
                long installed;
                Application.OnDetectBegin(GetVariableNumeric("WixBundleInstalled", out installed) == 0 && installed == 1, 0);
                Application.OnDetectComplete(0);
            });
        }

        public void Plan(LaunchAction action)
        {
            queue.Add(() =>
            {
                Application.OnPlanBegin(0);
                Application.OnPlanComplete(0);
            });
        }

        public void Apply(IntPtr hwndParent)
        {
            queue.Add(() =>
            {
                Application.OnApplyBegin();
                Application.OnApplyComplete(0, ApplyRestart.None);
            });
        }

        public void Log(LogLevel level, string wzMessage)
        {
            Console.WriteLine("[" + level + "] " + wzMessage);
        }

        /// <summary>
        /// Replaces each [Name] with the variable's text; an unset name gives "".
        /// </summary>
        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            string formatted = Regex.Replace(wzIn, @"\[([^\[\]]+)\]", match =>
            {
                object value;
                return TryGetVariable(match.Groups[1].Value, out value) ? Text(value) : "";
            });
            // The caller grows its buffer to the returned length plus the terminator, then asks again.
            if (pcchOut < formatted.Length + 1)
            {
                pcchOut = formatted.Length;
                return E_MOREDATA;
            }
            wzOut.Clear().Append(formatted);
            pcchOut = formatted.Length;
            return 0;
        }

        /// <summary>
        /// Writes the text and its terminator to wzValue. A buffer that is too small gets the
        /// length needed, terminator included.
        /// </summary>
        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            object value;
            if (!TryGetVariable(wzVariable, out value))
            {
                return E_NOTFOUND;
            }
            string text = Text(value);
            if (pcchValue < text.Length + 1)
            {
                pcchValue = text.Length + 1;
                return E_MOREDATA;
            }
            Marshal.Copy((text + "\0").ToCharArray(), 0, wzValue, text.Length + 1);
            pcchValue = text.Length;
            return 0;
        }

        public int GetVariableNumeric(string wzVariable, out long pllValue)
        {
            object value;
            pllValue = 0;
            if (!TryGetVariable(wzVariable, out value))
            {
                return E_NOTFOUND;
            }
            if (value is long)
            {
                pllValue = (long)value;
                return 0;
            }
            return long.TryParse(Text(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out pllValue) ? 0 : E_INVALIDARG;
        }

        public int GetVariableVersion(string wzVariable, out long pqwValue)
        {
            object value;
            pqwValue = 0;
            if (!TryGetVariable(wzVariable, out value))
            {
                return E_NOTFOUND;
            }
            Version version = value as Version;
            if (version == null && !Version.TryParse(Text(value), out version))
            {
                return E_INVALIDARG;
            }
            pqwValue = Engine.VersionToLong(Engine.NormalizeVersion(version));
            return 0;
        }

        public void SetVariableString(string wzVariable, IntPtr wzValue)
        {
            SetVariable(wzVariable, Marshal.PtrToStringUni(wzValue));
        }

        public void SetVariableNumeric(string wzVariable, long llValue)
        {
            SetVariable(wzVariable, llValue);
        }

        public void SetVariableVersion(string wzVariable, long qwValue)
        {
            SetVariable(wzVariable, Engine.LongToVersion(qwValue));
        }

        private bool TryGetVariable(string name, out object value)
        {
            lock (variables)
            {
                return variables.TryGetValue(name, out value);
            }
        }

        private static string Text(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public void CloseSplashScreen() { throw new NotImplementedException(); }
        public int Elevate(IntPtr hwndParent) { throw new NotImplementedException(); }
        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotImplementedException(); }
        public void EvaluateCondition(string wzCondition, out bool pf) { throw new NotImplementedException(); }
        public void GetPackageCount(out int pcPackages) { throw new NotImplementedException(); }
        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { throw new NotImplementedException(); }
        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) { throw new NotImplementedException(); }
        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) { throw new NotImplementedException(); }
        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { throw new NotImplementedException(); }
        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) { throw new NotImplementedException(); }
        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) { throw new NotImplementedException(); }
    }
}
