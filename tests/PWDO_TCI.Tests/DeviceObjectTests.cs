/*
 * Checks the add-in's device object: the catalogue entry it offers, the rule of one TCI node per
 * project and none under a parent, and deletion from both project and persistent objects. It also
 * checks round trips through a saved project, a clipboard blob and a catalogue blob. Last comes
 * the scan, which writes registry keys for ident numbers found in device description files. The
 * tests run in the in-process test frame and compare its printed output.
 */
using Microsoft.Win32;
using PWID;
using System.IO;
using Xunit;

namespace PWDO_TCI.Tests
{
    public class DeviceObjectTests
    {
        /// <summary>
        /// Registry path under HKLM, below which each scanned ident number gets its own key.
        /// </summary>
        private const string DP_DEVICES = @"SOFTWARE\PROFIBUS International\TCI\DP-Devices\";
        /// <summary>
        /// Subkey that the scan creates below an ident number key and removes where no scanned file
        /// names that number.
        /// </summary>
        private const string TCI_ENTRY = @"\{4F4E43A1-4705-4C9B-9BB6-6DCED66EBAF0}";

        [Fact]
        public void CatalogueOffersTheTciEntryOnlyWhileTheAddinIsLoaded()
        {
            using (TestFrame t = new TestFrame())
            {
                // The catalogue node's fields are printed separated by "|".
                Assert.Equal("1: TCI Communication | PACTware Consortium e.V. | TCI | TCI communication interface\n1 catalogue node(s)\n", t.Run("catalogue"));
                ((IPACTwareAddinKernel)t.Frame.Addin).Unload();
                // After Unload the add-in offers no catalogue entry.
                Assert.Equal("0 catalogue node(s)\n", t.Run("catalogue"));
            }
        }

        [Fact]
        public void AddCreatesOneTciNodeAndRefusesASecondOrOneWithAParent()
        {
            using (TestFrame t = new TestFrame())
            {
                Assert.Equal("create: True\ncreated: <TCI Communication>TCI Communication\n", t.Run("add"));
                // A second add prints a message and creation returns false, so the project still
                // holds one node.
                Assert.Equal("MESSAGE PACTware: TCI project node is already added to project!\ncreate: False\nnot created\n", t.Run("add"));
                Assert.Single(t.Frame.Kernel.Project.Nodes);

                // The catalogue object is kept so that it can be passed again after the TCI node
                // is deleted.
                IPACTwareCatalogueNode catalogueNode = t.Frame.TciNode().CatalogueObject;
                t.Run("delete", "dtm P1 3");
                // A TCI node with a parent is refused, and the list shows only the device node P1.
                Assert.False(((IPACTwareDevice)t.Frame.Device).CreateNode(t.Node(1), null, catalogueNode));
                Assert.Equal("1  P1 | busAddress 3\n1 node(s)\nnot created\n", t.Run("list"));
            }
        }

        [Fact]
        public void DeleteTakesTheNodeOutOfProjectAndDatabase()
        {
            using (TestFrame t = new TestFrame())
            {
                t.Run("add");
                IPACTwarePersistentData node = (IPACTwarePersistentData)t.Frame.TciNode();
                // Adding a node also registers it among the kernel's persistent objects.
                Assert.Contains(node, t.Frame.Kernel.PersistentObjects);

                Assert.Equal("delete: True\ndeleted: <TCI Communication>TCI Communication\n0 node(s)\n", t.Run("delete", "list"));
                Assert.DoesNotContain(node, t.Frame.Kernel.PersistentObjects);
            }
        }

        [Fact]
        public void SavedDataRestoresTagIdAndComponentData()
        {
            using (TestFrame t = new TestFrame())
            {
                string file = Path.GetTempFileName();
                t.Run("add", "tag T1");
                string id = ((IPACTwareDescriptor)t.Frame.TciNode()).id;
                t.Frame.TciNode().SetPersistentData(t.Frame.Addin, "R2");

                // save followed by open deletes the node and recreates it from the file under the
                // same tag.
                Assert.Equal("deleted: <T1>TCI Communication\nopen: True\ncreated: <T1>TCI Communication\n", t.Run("save " + file, "open " + file));
                Assert.Equal(id, ((IPACTwareDescriptor)t.Frame.TciNode()).id);
                Assert.Equal("R2", t.Frame.TciNode().GetPersistentData(t.Frame.Addin));

                // GetData gives a blob from which the node can be recreated; the call returns the
                // restored id, and tag and component data come back too.
                string data = ((IPACTwarePersistentData)t.Frame.TciNode()).GetData();
                t.Run("delete");
                Assert.Equal(id, ((IPACTwareDeviceInt)t.Frame.Device).CreateNodeFromClipboardBlob(null, data));
                Assert.Contains("created: <T1>TCI Communication\n", t.Run("list"));
                Assert.Equal("R2", t.Frame.TciNode().GetPersistentData(t.Frame.Addin));

                IPACTwareCatalogueNode catalogueNode = t.Frame.TciNode().CatalogueObject;
                catalogueNode.SetPersistentData(t.Frame.Addin, "catalogue data");
                // A catalogue node blob also carries the add-in's data.
                IPACTwareCatalogueNode copy = ((IPACTwareDeviceInt)t.Frame.Device).CreateCatalogueNodeFromBlob(((IPACTwarePersistentData)catalogueNode).GetData());
                Assert.Equal("catalogue data", copy.GetPersistentData(t.Frame.Addin));
                File.Delete(file);
            }
        }

        [Fact]
        public void ScanRegistersIdentNumbersOfDpv1EntriesWhileTheAddinIsLoaded()
        {
            string gsd = Path.GetTempFileName();
            // The line starting with ";" is a comment, so its number is ignored; the lower-case
            // key still counts, with its trailing comment cut off; the later Ident_Number line is
            // not registered.
            File.WriteAllText(gsd, "#Profibus_DP\r\n; Ident_Number = 0x0999\r\nVendor_Name = \"V\"\r\nident_number = 0x4711 ; the pump\r\nIdent_Number = 0x0888\r\n");
            // Removing any old 0x4711 key first proves that the scan created it.
            Registry.LocalMachine.DeleteSubKeyTree(DP_DEVICES + "0x4711", false);
            // A TCI entry under an ident number that no file names: the scan removes the entry but
            // leaves the ident key.
            Registry.LocalMachine.CreateSubKey(DP_DEVICES + "0x0BAD" + TCI_ENTRY).Close();
            using (TestFrame t = new TestFrame())
            {
                t.Run("dtm P1 3 " + gsd, "scan");

                Assert.NotNull(Registry.LocalMachine.OpenSubKey(DP_DEVICES + "0x4711" + TCI_ENTRY));
                Assert.Null(Registry.LocalMachine.OpenSubKey(DP_DEVICES + "0x0999"));
                Assert.Null(Registry.LocalMachine.OpenSubKey(DP_DEVICES + "0x0888"));
                Assert.NotNull(Registry.LocalMachine.OpenSubKey(DP_DEVICES + "0x0BAD"));
                Assert.Null(Registry.LocalMachine.OpenSubKey(DP_DEVICES + "0x0BAD" + TCI_ENTRY));

                ((IPACTwareAddinKernel)t.Frame.Addin).Unload();
                // After Unload a scan writes nothing, so the removed entry stays removed.
                Registry.LocalMachine.DeleteSubKey(DP_DEVICES + "0x4711" + TCI_ENTRY);
                t.Run("scan");
                Assert.Null(Registry.LocalMachine.OpenSubKey(DP_DEVICES + "0x4711" + TCI_ENTRY));
            }
            File.Delete(gsd);
        }
    }
}
