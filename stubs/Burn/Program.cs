// Stand-in for Burn, the WiX bundle engine, and its managed host, which run only on Windows. It
// creates the BA as the host does and runs the engine loop until the BA quits.
using System.Reflection;

namespace Burn
{
    public static class Program
    {
        /// <summary>
        /// Name=Value arguments become bundle variables, as in Burn; switches such as /quiet are
        /// left to the BA, which reads the command line itself.
        /// </summary>
        public static int Main(string[] args)
        {
            var engine = new BurnEngine();
            foreach (string arg in args)
            {
                int equals = arg.IndexOf('=');
                if (equals > 0 && arg[0] != '/' && arg[0] != '-')
                {
                    engine.SetVariable(arg.Substring(0, equals), arg.Substring(equals + 1));
                }
            }
            engine.SetVariable("WixBundleSourceProcessPath", Assembly.GetExecutingAssembly().Location);

            var application = engine.CreateApplication();
            application.OnStartup();
            int exitCode = engine.Run();
            application.OnShutdown();
            return exitCode;
        }
    }
}
