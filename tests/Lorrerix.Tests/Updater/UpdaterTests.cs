/*
 * Runs the built updater under mono, once per Run call, in a folder per machine id, against one
 * HttpsStandIn server shared by the class. Run writes the updater's settings and sets the server's
 * replies for that machine. The tests then inspect the files the run leaves (msi-products.txt, the
 * idle reasons XML, PlcInit.txt, idle.txt) and the requests the server recorded, which Requests
 * filters by the machine's cookie. Packages are built and signed by the shell scripts in StandIns
 * and served from the server's data folder under /files/. The tests cover the config pass,
 * installs and upgrades, refused packages, failed installs and REST errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using Fenvovan.LORRERIX.Updater.UpdaterClient;
using Ionic.Zip;
using Lorrerix.Tests.Installers;
using Xunit;

namespace Lorrerix.Tests.Updater
{
    /// <summary>
    /// The updater program (Program.Main -> Core) run in a folder of its own against the backend (HTTPS stand-in),
    /// the msi and wintrust stand-ins and the PlcInit stand-in. Each test has its own machine id, so its requests
    /// are its own.
    /// </summary>
    public class UpdaterTests : IClassFixture<HttpsStandIn>
    {
        /// <summary>
        /// Upgrade code of the updater's own module; Run writes it into RestSettings.xml as
        /// UpdaterUpgradeCode.
        /// </summary>
        private const string UpdaterCode = "{0F1E2D3C-4B5A-6978-8796-A5B4C3D2E1F0}";
        /// <summary>
        /// Path of the idle reasons XML as the updater writes it; tests read it through
        /// Path.Combine with the machine folder.
        /// </summary>
        private const string Hmi = @"C:\Fenvovan\Hmi\Web\cfg\GlobalReporterIdleReasons.xml";
        /// <summary>
        /// Folder of the test assembly, which holds the updater exe and the StandIns scripts.
        /// </summary>
        private static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// One instance for every test in the class, through IClassFixture.
        /// </summary>
        private readonly HttpsStandIn server;

        public UpdaterTests(HttpsStandIn server)
        {
            this.server = server;
            // Mono runs C:\Fenvovan\Hmi\bin\Fenvovan.Hmi.Config.PlcInit.exe as /Fenvovan/Hmi/bin/...
            Programs.Run("install", new[] { "-D", "-m", "755", Path.Combine(Output, "StandIns", "PlcInit.sh"), "/Fenvovan/Hmi/bin/Fenvovan.Hmi.Config.PlcInit.exe" });
        }

        /// <summary>
        /// Shape of a recorded request in the server's JSON log; only method, path and body are
        /// read.
        /// </summary>
        [DataContract]
        private class Request
        {
#pragma warning disable CS0649 // set by the serializer
            [DataMember(Name = "method")] public string Method;
            [DataMember(Name = "path")] public string Path;
            [DataMember(Name = "body")] public string Body;
#pragma warning restore CS0649
        }

        /// <summary>
        /// A GUID-shaped string with n as its first group in eight hex digits; Guid(0xA2) is
        /// {000000A2-0000-0000-0000-000000000000}.
        /// </summary>
        private static string Guid(int n)
        {
            return "{" + n.ToString("X8") + "-0000-0000-0000-000000000000}";
        }

        /// <summary>
        /// Backend JSON for one software module whose latest version is served from files/url;
        /// allowFirstInstall false forbids a first install.
        /// </summary>
        private static string Module(string name, string uuid, string url, string version, bool allowFirstInstall = true)
        {
            return "{\"latest_version\":{\"url\":\"files/" + url + "\",\"version\":\"" + version + "\"},\"module\":{\"name\":\"" + name
                + "\",\"product_name\":\"" + name + "\",\"uuid\":\"" + uuid + "\",\"allow_first_install\":" + (allowFirstInstall ? "true" : "false") + "}}";
        }

        /// <summary>A package on the backend under files/; signed unless told.</summary>
        private string Package(string file, string productCode, string upgradeCode, string version, bool signed = true)
        {
            // Files under data/files on the server are fetched under /files/, which is where
            // Module's url points.
            var path = Path.Combine(server.Folder, "data", "files", file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            Programs.Run("sh", new[] { Path.Combine(Output, "StandIns", "make-package.sh"), path, "ProductCode=" + productCode,
                "UpgradeCode=" + upgradeCode, "ProductVersion=" + version, "ProductName=" + Path.GetFileNameWithoutExtension(file) });
            // An unsigned package is one for which sign.sh is skipped.
            if (signed)
            {
                Programs.Run("sh", new[] { Path.Combine(Output, "StandIns", "sign.sh"), path });
            }

            return path;
        }

        /// <summary>
        /// Runs the updater once for the machine in its folder (made on first use, with the installed products given)
        /// and returns the folder.
        /// </summary>
        private string Run(string machine, string config, string modules, string installed = null, IDictionary<string, string> environment = null)
        {
            // One folder per machine, reused across runs, so files left by an earlier run stay.
            var folder = Path.Combine(server.Folder, machine);
            Directory.CreateDirectory(Path.Combine(folder, "Config"));
            // Points the updater at the server and turns on binary updates.
            File.WriteAllText(Path.Combine(folder, "Config", "RestSettings.xml"), "<RestSettings><Host>" + server.Url + "</Host><UpdaterUpgradeCode>"
                + UpdaterCode + "</UpdaterUpgradeCode><UpdateBinaries>true</UpdateBinaries></RestSettings>");
            File.WriteAllText(Path.Combine(folder, "Config", "Commission.xml"), "<commission><commission-number>" + machine + "</commission-number></commission>");
            // Without installed, the msi-products.txt left by the previous run is kept, which the
            // later passes rely on.
            if (installed != null)
            {
                File.WriteAllText(Path.Combine(folder, "msi-products.txt"), installed);
            }

            // Replies are set again on each run, so a later run sees the config and modules it is
            // given.
            server.Reply("GET", "/api/v1/config/" + machine + "/", Encoding.UTF8.GetBytes("{\"machine_id\":\"" + machine + "\",\"config_types\":[" + config + "]}"));
            server.Reply("GET", "/api/v1/sw/" + machine + "/", Encoding.UTF8.GetBytes("{\"machine_id\":\"" + machine + "\",\"sw_modules\":[" + modules + "]}"));
            // Error reports get a reply so they are recorded and can be read through Errors.
            server.Reply("POST", "/api/v1/error/" + machine + "/", Encoding.UTF8.GetBytes("{}"));
            // environment passes extra variables to this run, such as MSI_STANDIN_PRODUCTS.
            Programs.Run("mono", new[] { Path.Combine(Output, "Fenvovan.LORRERIX.Updater.exe") }, folder, environment);
            return folder;
        }

        /// <summary>The requests of a method on paths that start with path; those with the machine's cookie if named.</summary>
        private List<Request> Requests(string method, string path, string machine = null)
        {
            var serializer = new DataContractJsonSerializer(typeof(Request));
            // The cookie filter matches the raw JSON text, so it depends on the server writing
            // "Cookie": with exactly one space.
            return server.Requests()
                .Where(x => machine == null || x.Contains("\"Cookie\": \"mid=" + machine + "\""))
                .Select(x => (Request)serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(x))))
                .Where(x => x.Method == method && x.Path.StartsWith(path))
                .ToList();
        }

        private List<ReportError> Errors(string machine)
        {
            var serializer = new DataContractJsonSerializer(typeof(ReportError));
            // Each error report body is read as a ReportError, in the order of the server's log.
            return Requests("POST", "/api/v1/error/" + machine + "/")
                .Select(x => (ReportError)serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(x.Body))))
                .ToList();
        }

        private static string Config(string version, int timeToLock, string reasons)
        {
            // Inner config JSON, which the backend sends as a string: its quotes are escaped so it
            // fits into the config field.
            var inner = "{\"Version\":\"" + version + "\",\"Data\":{\"TimeToLock\":" + timeToLock + ",\"ReasonsForIdle\":[" + reasons + "]}}";
            return "{\"preferred_version\":{\"version\":\"" + version + "\",\"config\":\"" + inner.Replace("\"", "\\\"")
                + "\"},\"config_type\":{\"name\":\"REASONS_FOR_IDLE\",\"uuid\":\"c1\"}}";
        }

        [Fact]
        public void ConfigPassStoresTheIdleReasonsRunsPlcInitAndWritesTheHmiFile()
        {
            // TimeToLock 90 with reasons a1 and a2, plus a config type OTHER alongside.
            var folder = Run("ConfigPass", Config("3", 90, "{\"Id\":\"a1\",\"Text\":\"Break\"},{\"Id\":\"a2\",\"Text\":\"Material missing\"}")
                + ",{\"preferred_version\":{\"version\":\"1\",\"config\":\"{}\"},\"config_type\":{\"name\":\"OTHER\",\"uuid\":\"c2\"}}", "");

            // TimeToLock 90 shows up as IdleTimeDelay=90 in the file PlcInit leaves.
            Assert.Equal("IdleTimeDelay=90", File.ReadAllText(Path.Combine(folder, "PlcInit.txt")).Trim());
            var xml = File.ReadAllText(Path.Combine(folder, Hmi));
            // Reasons are numbered from 1 in the order given.
            Assert.Contains("<reason id=\"1\">Break</reason>", xml);
            Assert.Contains("<reason id=\"2\">Material missing</reason>", xml);

            // A later version: a reason keeps its number, a new one gets the next, a dropped one leaves the file.
            File.Delete(Path.Combine(folder, "PlcInit.txt"));
            // Version 4: a3 is new, a1 changes its text, a2 is dropped, and TimeToLock is 0.
            Run("ConfigPass", Config("4", 0, "{\"Id\":\"a3\",\"Text\":\"Maintenance\"},{\"Id\":\"a1\",\"Text\":\"Lunch\"}"), "");

            xml = File.ReadAllText(Path.Combine(folder, Hmi));
            // a3 gets 3, not the 2 that a2 freed.
            Assert.Contains("<reason id=\"3\">Maintenance</reason>", xml);
            Assert.Contains("<reason id=\"1\">Lunch</reason>", xml);
            Assert.DoesNotContain("Material missing", xml);
            // This run leaves no PlcInit.txt.
            Assert.False(File.Exists(Path.Combine(folder, "PlcInit.txt")));
            // idle.txt records the version that was applied.
            Assert.Contains("Idle reasons version 4 applied.", File.ReadAllText(Path.Combine(folder, "idle.txt")));
        }

        [Fact]
        public void SoftwarePassInstallsChangedModulesAndReportsTheirVersions()
        {
            // Alpha: first install of an MSI; Beta: upgrade from a ZIP; Gamma: up to date; the updater's own module
            // is outdated but left to the updater-updater.
            Package("alpha.msi", Guid(0xA2), Guid(0xA), "2.0.0");
            // Beta 1.5.0 with a new product code B15 under the installed upgrade code B.
            var beta = Package("beta.msi", Guid(0xB15), Guid(0xB), "1.5.0");
            using (var zip = new ZipFile())
            {
                // The msi goes into the root of the zip.
                zip.AddFile(beta, "");
                zip.Save(Path.Combine(server.Folder, "data", "files", "beta.zip"));
            }

            // The updater's own package is built but must not be downloaded.
            Package("updater.msi", Guid(0xD11), UpdaterCode, "1.1.0");
            // Installed products, one per line, tab separated: product code, upgrade code,
            // version, file name, product name.
            var installed = string.Join("", new[] { Guid(0xB10) + "\t" + Guid(0xB) + "\t1.0.0\tBeta-1.0.0.msi\tBeta\n",
                Guid(0xC3) + "\t" + Guid(0xC) + "\t3.0.0\tGamma-3.0.0.msi\tGamma\n", Guid(0xD10) + "\t" + UpdaterCode + "\t1.0.0\tUpdater.msi\tUpdater\n" });
            // Version reports of this machine get a reply.
            server.Reply("POST", "/api/v1/sw/SoftwarePass/", Encoding.UTF8.GetBytes("{}"));

            // Alpha's backend version is written with '+' for its ProductVersion 2.0.0.
            var modules = string.Join(",", Module("Alpha", Guid(0xA), "alpha.msi", "2.0+0"), Module("Beta", Guid(0xB), "beta.zip", "1.5.0"),
                Module("Gamma", Guid(0xC), "gamma.msi", "3.0.0"), Module("Updater", UpdaterCode, "updater.msi", "1.1.0"));
            // First pass, with the installed list written into the folder.
            var folder = Run("SoftwarePass", "", modules, installed);

            var products = File.ReadAllLines(Path.Combine(folder, "msi-products.txt")).Select(x => x.Split('\t')).ToList();
            // Product codes are shortened by Substring and TrimStart, {000000A2-...} to A2: Gamma
            // and the updater stay, B10 gives way to B15, and A2 is added, with new entries at the
            // end.
            Assert.Equal(new[] { "C3:3.0.0", "D10:1.0.0", "A2:2.0.0", "B15:1.5.0" }, products.Select(x => x[0].Substring(1, 8).TrimStart('0') + ":" + x[2]));
            var reported = Requests("POST", "/api/v1/sw/SoftwarePass/").Select(x => x.Body).ToList();
            // Alpha is reported as 2.0.0, its ProductVersion, not as the backend's 2.0+0.
            Assert.Contains(reported, x => x.Contains(Guid(0xA)) && x.Contains("\"version\":\"2.0.0\""));
            Assert.Contains(reported, x => x.Contains(Guid(0xB)) && x.Contains("\"version\":\"1.5.0\""));
            Assert.Empty(Errors("SoftwarePass"));
            // Only the two changed modules are downloaded; Gamma is current and the updater's own
            // module is left alone.
            Assert.Equal(new[] { "/files/alpha.msi", "/files/beta.zip" }, Requests("GET", "/files/", "SoftwarePass").Select(x => x.Path));
            // No setup_* or temp entries are left in the machine folder.
            Assert.Empty(Directory.GetFileSystemEntries(folder, "setup_*").Concat(Directory.GetFileSystemEntries(folder, "temp")));

            // A second pass finds every module up to date and downloads and installs nothing.
            Run("SoftwarePass", "", modules);
            // Still only the two downloads of the first pass.
            Assert.Equal(2, Requests("GET", "/files/", "SoftwarePass").Count);

            // A pass whose backend offers no latest version for the installed Gamma leaves it and still reports it.
            var before = Requests("POST", "/api/v1/sw/SoftwarePass/").Count;
            // A module with no latest_version.
            Run("SoftwarePass", "", "{\"module\":{\"name\":\"Gamma\",\"product_name\":\"Gamma\",\"uuid\":\"" + Guid(0xC) + "\"}}");
            // Exactly one report in this pass, carrying Gamma's installed 3.0.0.
            Assert.Contains("\"version\":\"3.0.0\"", Requests("POST", "/api/v1/sw/SoftwarePass/").Skip(before).Single().Body);
            Assert.Equal(2, Requests("GET", "/files/", "SoftwarePass").Count);
            Assert.Empty(Errors("SoftwarePass"));
        }

        [Fact]
        public void EachRefusedPackageIsReportedWithItsCodeOnEveryRun()
        {
            // One refusal each: no signature, an upgrade code (F2) other than the module's E2,
            // version 1.9 against the module's 2.0, a file that is not a package, a zip without an
            // msi, and a module whose first install is not allowed.
            Package("unsigned.msi", Guid(0x101), Guid(0xE1), "1.0", false);
            Package("othercode.msi", Guid(0x102), Guid(0xF2), "1.0");
            Package("otherversion.msi", Guid(0x103), Guid(0xE3), "1.9");
            Package("notallowed.msi", Guid(0x108), Guid(0xE8), "1.0");
            File.WriteAllText(Path.Combine(server.Folder, "data", "files", "text.msi"), "no package");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("readme.txt", "no package");
                zip.Save(Path.Combine(server.Folder, "data", "files", "nomsi.zip"));
            }

            var modules = string.Join(",", Module("Unsigned", Guid(0xE1), "unsigned.msi", "1.0"), Module("OtherCode", Guid(0xE2), "othercode.msi", "1.0"),
                Module("OtherVersion", Guid(0xE3), "otherversion.msi", "2.0"), Module("Text", Guid(0xE6), "text.msi", "1.0"),
                Module("NoMsi", Guid(0xE7), "nomsi.zip", "1.0"), Module("NotAllowed", Guid(0xE8), "notallowed.msi", "1.0", false));
            server.Reply("POST", "/api/v1/sw/RefusedPackages/", Encoding.UTF8.GetBytes("{}"));

            // Refused packages are not installed, so the second run refuses and reports all of
            // them again.
            for (var run = 1; run <= 2; run++)
            {
                Run("RefusedPackages", "", modules);

                // Six reports per run; Skip leaves this run's.
                var errors = Errors("RefusedPackages").Skip(6 * (run - 1)).ToList();
                // Codes in module order: Unsigned 1, OtherCode 4, OtherVersion 6, Text 9, NoMsi
                // 10, NotAllowed 8.
                Assert.Equal(new[] { 1, 4, 6, 9, 10, 8 }, errors.Select(x => x.ErrorCode));
                Assert.Equal(new[] { Guid(0xE1), Guid(0xE2), Guid(0xE3), Guid(0xE6), Guid(0xE7), Guid(0xE8) }, errors.Select(x => x.Uuid));
                Assert.All(errors, x => Assert.Equal("UPDATER", x.Source));
                // The unsigned package's message carries the result of the signature check.
                Assert.Equal("[2148204800] NoSignature", errors[0].Message);
            }
        }

        [Fact]
        public void FailedInstallsAreReportedWithTheInstallersCodeAndLog()
        {
            // Clash: 2.0 comes with the product code of the installed 1.0, which a major upgrade may not reuse.
            Package("clash.msi", Guid(0x103), Guid(0xE3), "2.0");
            // First 1.0 is not installed, so it is a first install.
            Package("first.msi", Guid(0x104), Guid(0xE4), "1.0");
            server.Reply("POST", "/api/v1/sw/FailedInstalls/", Encoding.UTF8.GetBytes("{}"));
            // Clash 1.0 is installed with product code 103, and clash.msi reuses that code for
            // 2.0.
            Run("FailedInstalls", "", Module("Clash", Guid(0xE3), "clash.msi", "2.0"), Guid(0x103) + "\t" + Guid(0xE3) + "\t1.0\tClash-1.0.msi\tClash\n");

            // A first install fails when the installer cannot record the product (its file is a folder here).
            var folder = Path.Combine(server.Folder, "FailedInstalls");
            Directory.CreateDirectory(Path.Combine(folder, "unwritable"));
            // installed is null, so the products file from the first run stays; the variable
            // points the installer at the folder made above.
            Run("FailedInstalls", "", Module("First", Guid(0xE4), "first.msi", "1.0"), null,
                new Dictionary<string, string> { { "MSI_STANDIN_PRODUCTS", Path.Combine(folder, "unwritable") } });

            var errors = Errors("FailedInstalls");
            // One report per run, in run order.
            Assert.Equal(new[] { 1638, 1603 }, errors.Select(x => x.ErrorCode));
            Assert.Equal(new[] { "MSI", "MSI" }, errors.Select(x => x.Source));
            // VersionCurrent is the installed 1.0.
            Assert.Equal("1.0", errors[0].VersionCurrent);
            Assert.Contains("Another version of this product is already installed", errors[0].Message);
            Assert.Contains("Installation failed, error 1603", errors[1].Message);
            // The failed upgrade leaves Clash 1.0 recorded.
            Assert.Contains("1.0\tClash-1.0.msi", File.ReadAllText(Path.Combine(folder, "msi-products.txt")));
        }

        [Fact]
        public void RestErrorsAreReportedWithTheUrlAndStep()
        {
            // missing.msi is never built, so its download gets NotFound; no reply is set for this
            // machine's version report POST either.
            Run("RestErrors", "", Module("Missing", Guid(0xE5), "missing.msi", "1.0"));

            var errors = Errors("RestErrors");
            Assert.Equal(new[] { 100, 100 }, errors.Select(x => x.ErrorCode));
            Assert.All(errors, x => Assert.Equal("REST", x.Source));
            // First the download, with its URL and HTTP status.
            Assert.Contains("/files/missing.msi" + Environment.NewLine + "HttpCode: NotFound", errors[0].Message);
            Assert.Contains("/api/v1/sw/RestErrors/" + Environment.NewLine + "HttpCode: NotFound", errors[1].Message);
            // The second report names the source and the module it concerns.
            Assert.Contains("Additional info: UPDATER(Missing)", errors[1].Message);
        }
    }
}
