/*
 * Drives the TCI add-in through the in-process test frame with typed commands, and once through a
 * separate Frame.exe process, then checks the printed output and the project state. Most tests
 * first reload the frame with a /TCI= switch that names a temporary TPF file. They then check
 * which node is selected, how captions carry the PLC name, which menu items appear and what the
 * dialog windows show. The add-in deletes the TPF file after reading it, so several tests assert
 * that the file is gone. The language test writes a language file beside the assembly and removes
 * it again in finally.
 */
using Frame;
using PWID;
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PWDO_TCI.Tests
{
    public class AddinTests
    {
        [Fact]
        public void TciFileSelectsTheFlaggedDevicesNodeAndHandsPlcAndServerOn()
        {
            using (TestFrame t = new TestFrame())
            {
                // Nodes 1 and 2 are device nodes at bus addresses 3 and 4, so the TCI node added
                // later becomes node 3, as the list output shows.
                t.Run("dtm P1 3", "dtm P2 4");
                // R1 is the reference of the Pump device, whose IsSelected value "tRuE" counts as
                // selected in spite of its case, so node 2 is the node the add-in must select.
                t.Node(2).SetPersistentData(t.Frame.Addin, "R1");
                string file = TestFrame.TpfFile(TestFrame.TPF);

                // connect tries the server named by CommServer-ProgID, and it fails to initialise
                // here, so only the prefix of that error is matched, not its reason.
                string output = t.Run("reload /TCI=" + file, "add", "list", "connect");

                Assert.Same(t.Node(2), t.Frame.Kernel.SelectedProjectNode);
                // The caption takes the form "<PLC name, tag>" followed by the node's name.
                Assert.Contains("3  <PLC1, TCI Communication>TCI Communication", output);
                Assert.Contains("ERROR: Error initializing communication server Comm.Server! Error: ", output);
                // The add-in removes the TPF file once it has read it.
                Assert.False(File.Exists(file));
            }
        }

        [Fact]
        public void FrameProcessStartsWithTciFileAndTypedCommands()
        {
            string file = TestFrame.TpfFile(TestFrame.TPF);
            // Runs the frame as its own process from the test output folder, so the switch arrives
            // on a real command line.
            ProcessStartInfo info = new ProcessStartInfo("mono", "Frame.exe /TCI=" + file);
            info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process frame = Process.Start(info))
            {
                // Stderr is drained asynchronously so that the child cannot block on a full error
                // pipe while stdout is read to its end.
                frame.BeginErrorReadLine();
                // Closing stdin after quit ends the input, ReadToEnd returns once the process
                // closes its output, and only then is WaitForExit called.
                frame.StandardInput.Write("add\nlist\nquit\n");
                frame.StandardInput.Close();
                string output = frame.StandardOutput.ReadToEnd();
                frame.WaitForExit();

                // In the new process the TCI node is the only node, which makes it number 1.
                Assert.Contains("1  <PLC1, TCI Communication>TCI Communication", output);
                Assert.False(File.Exists(file));
            }
        }

        [Fact]
        public void SecondInstanceReplacesKeepsOrDropsTheDescription()
        {
            using (TestFrame t = new TestFrame())
            {
                Assert.Contains("1  <PLC1, TCI Communication>TCI Communication", t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF), "add", "list"));

                // For a path that does not exist the add-in prints a message and keeps the
                // description it already has, so the caption still shows PLC1.
                string missing = Path.Combine(Path.GetTempPath(), "missing.tpf");
                string output = t.Run("reload /TCI=" + missing, "list");
                Assert.Contains("MESSAGE PACTware: TPF-File <" + missing + "> does not exist!", output);
                Assert.Contains("1  <PLC1, TCI Communication>", output);

                // A readable file replaces the description, and the caption follows with PLC2.
                Assert.Contains("1  <PLC2, TCI Communication>", t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF.Replace("PLC1", "PLC2")), "list"));

                // A reload with no switch at all drops the description: the caption loses its PLC
                // prefix, connect finds no communication object and TPFDescription becomes null.
                output = t.Run("reload", "list", "connect");
                Assert.Contains("MESSAGE PACTware: No TPF-File passed from Engineering Tool. TCI support will be disabled!", output);
                Assert.Contains("1  <TCI Communication>TCI Communication", output);
                Assert.Contains("ERROR: Connection is not possible. There is no TCI communication object available!", output);
                Assert.Null(t.Frame.Addin.TPFDescription);
            }
        }

        [Fact]
        public void SwitchIsFoundQuotedWithSpacesAndAfterADash()
        {
            using (TestFrame t = new TestFrame())
            {
                // The folder name contains spaces, so the quoted switch must be read as one path,
                // and the switch sits between an executable name and a further switch /x.
                string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + " a b");
                Directory.CreateDirectory(folder);
                string file = Path.Combine(folder, "plant 1.tpf");
                File.WriteAllText(file, TestFrame.TPF);

                Assert.Contains("<PLC1, TCI Communication>", t.Run("reload tool.exe /TCI=\"" + file + "\" /x", "add", "list"));
                Assert.False(File.Exists(file));
                // A dash works in place of the slash.
                Assert.Contains("<PLC2, TCI Communication>", t.Run("reload tool.exe -TCI=" + TestFrame.TpfFile(TestFrame.TPF.Replace("PLC1", "PLC2")) + " /x", "list"));
                // A non-recursive Delete succeeds only on an empty folder, and the folder is empty
                // because the add-in deleted the file.
                Directory.Delete(folder);
            }
        }

        [Fact]
        public void MenuOffersSelectOnDeviceNodesAndInfoOnlyForAnAssignedDevice()
        {
            using (TestFrame t = new TestFrame())
            {
                t.Run("dtm P1 3", "dtm P2 4", "add");
                // Node 3 is the TCI node, which gets no menu items.
                Assert.Contains("0 menu item(s)", t.Run("select 3", "menu"));
                // With no TPF loaded, the select item is listed but disabled and no info item
                // appears.
                Assert.Equal("1: TCI select device (disabled)\n1 menu item(s)\n", t.Run("select 1", "menu"));

                t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF));
                t.Node(1).SetPersistentData(t.Frame.Addin, "R1");
                // R9 is not in the TPF, so node 2 gets no info item, while node 1 holds R1 and its
                // info item names subsystem and device as Line1\Pump.
                t.Node(2).SetPersistentData(t.Frame.Addin, "R9");
                Assert.Equal("1: TCI select device\n2: TCI device info <Line1\\Pump>\n2 menu item(s)\n", t.Run("select 1", "menu"));
                Assert.Equal("1: TCI select device\n1 menu item(s)\n", t.Run("select 2", "menu"));
            }
        }

        [Fact]
        public void SelectDeviceAssignsTheDeviceToTheSelectedNodeWithItsBusAddress()
        {
            using (TestFrame t = new TestFrame())
            {
                // The TPF is loaded before the device nodes exist, and node 2 already holds R1.
                t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF), "dtm P1 3", "dtm P2 4", "select 1");
                t.Node(2).SetPersistentData(t.Frame.Addin, "R1");

                // Menu item 1 opens the selection window, and the input picks the first listed
                // device and confirms.
                string output = t.RunWindow("run 1", "pick 1\npress btOK\n");

                // Each line shows subsystem\device, and a device already held by a node also shows
                // that node's tag, here P2.
                Assert.Contains("window: Select TCI device\n1: Line1\\Pump | P2\n2: Line1\\Valve\n3: Line2\\Motor\n", output);
                // Picking R1 for node 1 takes it away from node 2, whose data is emptied, and node
                // 1 takes bus address 5 from the device's BusAddress parameter.
                Assert.Equal("R1", t.Node(1).GetPersistentData(t.Frame.Addin));
                Assert.Equal("", t.Node(2).GetPersistentData(t.Frame.Addin));
                Assert.Equal("5", ((clsDeviceNode)t.Node(1)).BusAddress);
            }
        }

        [Fact]
        public void DeviceInfoShowsTheDeviceNamedInTypinfo()
        {
            using (TestFrame t = new TestFrame())
            {
                t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF), "dtm P1 3", "select 1");
                t.Node(1).SetPersistentData(t.Frame.Addin, "R1");

                // Menu item 2 is the info item, which is present because node 1 holds R1.
                string output = t.RunWindow("run 2", "press btOK\n");

                Assert.Contains("window: TCI device info\n", output);
                // The bus address and the UserComment text come from the parameter list of R1.
                Assert.Contains("txtBusAddress: 5\ntxtInfo: left pump\n", output);
                Assert.Contains("txtDevice: Pump\ntxtSubsystem: Line1\n", output);
            }
        }

        [Fact]
        public void AboutShowsNameVersionAndPath()
        {
            using (TestFrame t = new TestFrame())
            {
                // Window fields are printed as "name: value" lines.
                string output = t.RunWindow("about", "press btOK\n");

                Assert.Contains("window: TCI Support Addin Info\n", output);
                Assert.Contains("txtPath: " + typeof(clsAddin).Assembly.Location + "\n", output);
                Assert.Contains("txtVersion: " + typeof(clsAddin).Assembly.GetName().Version + "\n", output);
                Assert.Contains("lblTitle: TCI Support Addin\n", output);

                // A host may set the language before Initialise.
                using (ctrlAbout early = new ctrlAbout())
                {
                    ((IPACTwareControl)early).Language = 1031;
                }
                // Output covers everything printed since the about command began, so no ERROR came
                // from setting Language on a control that was never initialised.
                Assert.DoesNotContain("ERROR", t.Output);
            }
        }

        [Fact]
        public void LanguageFileRenamesAddinMenuAndMessages()
        {
            // The language file is found by its language number beside the assembly, and the
            // finally block removes it so later tests see the built-in texts.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PWTCILNG_1031.lng");
            // In a menu text, %s is replaced with subsystem\device, and a \n inside a message
            // becomes a line break; the [Errors] keys are message ids, 101 for a missing TPF and
            // 103 for a second TCI node.
            File.WriteAllText(file, "[clsAddin]\nclsAddin = TCI Unterstützung\nMenuSelectTCIDevice=TCI Gerät wählen\n" +
                "MenuTCIDeviceInfo=TCI Geräteinfo <%s>\n[frmMessage]\nfrmMessage=Meldung\n[Errors]\n101=Keine Datei.\\nTCI aus.\n103=Nur ein TCI-Knoten!\n");
            try
            {
                using (TestFrame t = new TestFrame())
                {
                    t.Run("reload /TCI=" + TestFrame.TpfFile(TestFrame.TPF), "dtm P1 3", "select 1", "add");
                    t.Node(1).SetPersistentData(t.Frame.Addin, "R1");

                    // The add-in caption comes from the clsAddin key of the file.
                    Assert.Equal("add-in: TCI Unterstützung\n1: TCI Gerät wählen\n2: TCI Geräteinfo <Line1\\Pump>\n2 menu item(s)\n", t.Run("language 1031", "menu"));
                    Assert.Contains("MESSAGE Meldung: Nur ein TCI-Knoten!\n", t.Run("add"));
                    // Reloading without a switch shows message 101 and drops the description,
                    // which is why the select item is disabled after switching language again.
                    Assert.Contains("MESSAGE Meldung: Keine Datei.\nTCI aus.\n", t.Run("reload"));

                    // No file exists for 1036, so the built-in English texts come back.
                    Assert.Equal("add-in: TCI Support Addin\n1: TCI select device (disabled)\n1 menu item(s)\n", t.Run("language 1036", "menu"));
                    Assert.Contains("MESSAGE PACTware: TCI project node is already added to project!\n", t.Run("add"));
                    // An id with no text in any source gives this fallback string.
                    Assert.Equal("Unknown message id 999", modMessage.GetMessage(t.Frame.Addin.MainLanguage, 999));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
