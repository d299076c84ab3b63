/*
 * Parses the shared TPF text with clsTPFDescription and checks the PLC name, the server ProgID and
 * each device's fields across two subsystems.
 */
using System.IO;
using Xunit;

namespace PWDO_TCI.Tests
{
    public class TpfTests
    {
        [Fact]
        public void TciProjectFileIsReadIntoItsDevices()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, TestFrame.TPF);
            clsTPFDescription desc = clsTPFDescription.CreateObject(file);
            // The file is deleted right after parsing, so every value checked below is held by the
            // description itself.
            File.Delete(file);

            Assert.Equal("PLC1", desc.PLCName);
            Assert.Equal("Comm.Server", desc.CommServerProgId);
            Assert.Equal(3, desc.DeviceList.Count);
            clsTPFDevice pump = desc.GetDeviceByReference("R1");
            // IsSelected "tRuE" reads as true, and BusAddress and UserComment come from the
            // parameter list.
            Assert.Equal(new object[] { "S1", "Line1", "R1", "Pump", true, "5", "left pump" },
                new object[] { pump.SubsystemId, pump.SubsystemName, pump.DeviceReference, pump.DeviceName, pump.DeviceSelected, pump.BusAddress, pump.AdditionalInfo });
            clsTPFDevice valve = desc.GetDeviceByReference("R2");
            // A device without parameters gets empty strings, not null.
            Assert.Equal(new object[] { "Valve", false, "", "" }, new object[] { valve.DeviceName, valve.DeviceSelected, valve.BusAddress, valve.AdditionalInfo });
            clsTPFDevice motor = desc.GetDeviceByReference("R3");
            // R3 belongs to the second subsystem and has only a BusAddress parameter.
            Assert.Equal(new object[] { "S2", "Line2", "7", "" }, new object[] { motor.SubsystemId, motor.SubsystemName, motor.BusAddress, motor.AdditionalInfo });
        }
    }
}
