/*
 * Checks how DorreRel's Application and BootstrapperApplicationModel read and write bundle
 * variables held by a BurnEngine. Each test builds the BA through the factory, as Program does,
 * and sets variables on the engine directly.
 */
using Burn;
using DorreRel.Models;
using Xunit;

namespace DorreRel.Tests
{
    /// <summary>
    /// The BA is created by BootstrapperApplicationFactory from BootstrapperCore.config, as Burn's
    /// host creates it, and runs on the Burn stand-in's engine.
    /// </summary>
    public class BootstrapperTests
    {
        /// <summary>
        /// xUnit constructs the class anew for each test, so every test starts with its own engine
        /// and no variables set.
        /// </summary>
        private readonly BurnEngine engine = new BurnEngine();

        /// <summary>
        /// The cast throws if the factory returns any other type, which the first test checks on
        /// its own.
        /// </summary>
        private Application CreateApplication()
        {
            return (Application)engine.CreateApplication();
        }

        [Fact]
        public void TheFactoryCreatesDorreRelsApplication()
        {
            Assert.IsType<Application>(engine.CreateApplication());
        }

        [Fact]
        public void StringVariablesReadEmptyWhenUnsetAndExpandReferences()
        {
            var application = CreateApplication();
            engine.SetVariable("WixBundleName", "DorreRel");
            // [WixBundleName] expands to DorreRel and the unset [Missing] expands to "", so the
            // folder reads C:\Program Files\DorreRel\ with its trailing backslash kept.
            engine.SetVariable("INSTALLFOLDER", @"C:\Program Files\[WixBundleName]\[Missing]");
            Assert.Equal("", application.GetStringVariable("Missing"));
            Assert.Equal(@"C:\Program Files\DorreRel\", application.GetStringVariable("INSTALLFOLDER"));
        }

        [Fact]
        public void AnUnsetNumericVariableReadsZero()
        {
            // BurnEngine answers E_NOTFOUND for an unset name, and Application is expected to read
            // that as 0.
            Assert.Equal(0, CreateApplication().GetNumericVariable("WixBundleInstalled"));
        }

        [Fact]
        public void AGivenInstallDirSetsInstallFolderAndNullLeavesIt()
        {
            var application = CreateApplication();
            engine.SetVariable("INSTALLFOLDER", @"C:\Program Files\DorreRel");
            // A null install dir leaves the folder that was already set; a given dir replaces it.
            new BootstrapperApplicationModel(application, null, true, false);
            Assert.Equal(@"C:\Program Files\DorreRel", application.GetStringVariable("INSTALLFOLDER"));
            var model = new BootstrapperApplicationModel(application, @"D:\Apps\DorreRel", true, false);
            Assert.Equal(@"D:\Apps\DorreRel", model.GetInstallFolder());
        }

        [Fact]
        public void DesktopIconNeededIsWrittenAsOneOrZero()
        {
            var application = CreateApplication();
            new BootstrapperApplicationModel(application, null, true, false);
            // Reads back through the engine's numeric lookup, so this expects the text "1" or "0",
            // or the number itself.
            Assert.Equal(1, application.Engine.NumericVariables["DTICONNEEDED"]);
            new BootstrapperApplicationModel(application, null, false, false);
            Assert.Equal(0, application.Engine.NumericVariables["DTICONNEEDED"]);
        }

        [Fact]
        public void TheBundleCountsAsInstalledOnlyForOne()
        {
            var application = CreateApplication();
            var model = new BootstrapperApplicationModel(application, null, true, false);
            Assert.False(model.IsBundleInstalled());
            // The value 2 is not 1, so the bundle still counts as not installed.
            application.SetNumericVariable("WixBundleInstalled", 2);
            Assert.False(model.IsBundleInstalled());
            application.SetNumericVariable("WixBundleInstalled", 1);
            Assert.True(model.IsBundleInstalled());
        }
    }
}
