using System.IO;
using Xunit;

namespace PWDO_TCI.Tests
{
    public class TpfTests
    {
        internal const string TPF =
            "<InvocationInterface xmlns=\"urn:tci\">" +
            "<General PlcName=\"PLC1\" CommServer-ProgID=\"Comm.Server\"/>" +
            "<SubsystemList>" +
            "<SubsystemItem ID=\"S1\" Name=\"Line1\"><DeviceList>" +
            "<DeviceItem DeviceReference=\"R1\" Name=\"Pump\" IsSelected=\"tRuE\"><ParameterList>" +
            "<ParameterItem Name=\"BusAddress\" Value=\"5\"/><ParameterItem Name=\"UserComment\" Value=\"left pump\"/>" +
            "</ParameterList></DeviceItem>" +
            "<DeviceItem DeviceReference=\"R2\" Name=\"Valve\" IsSelected=\"false\"/>" +
            "</DeviceList></SubsystemItem>" +
            "<SubsystemItem ID=\"S2\" Name=\"Line2\"><DeviceList>" +
            "<DeviceItem DeviceReference=\"R3\" Name=\"Motor\"><ParameterList><ParameterItem Name=\"BusAddress\" Value=\"7\"/></ParameterList></DeviceItem>" +
            "</DeviceList></SubsystemItem>" +
            "</SubsystemList></InvocationInterface>";

        [Fact]
        public void TciProjectFileIsReadIntoItsDevices()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, TPF);
            clsTPFDescription desc = clsTPFDescription.CreateObject(file);
            File.Delete(file);

            Assert.Equal("PLC1", desc.PLCName);
            Assert.Equal("Comm.Server", desc.CommServerProgId);
            Assert.Equal(3, desc.DeviceList.Count);
            clsTPFDevice pump = desc.GetDeviceByReference("R1");
            Assert.Equal(new object[] { "S1", "Line1", "R1", "Pump", true, "5", "left pump" },
                new object[] { pump.SubsystemId, pump.SubsystemName, pump.DeviceReference, pump.DeviceName, pump.DeviceSelected, pump.BusAddress, pump.AdditionalInfo });
            clsTPFDevice valve = desc.GetDeviceByReference("R2");
            Assert.Equal(new object[] { "Valve", false, "", "" }, new object[] { valve.DeviceName, valve.DeviceSelected, valve.BusAddress, valve.AdditionalInfo });
            clsTPFDevice motor = desc.GetDeviceByReference("R3");
            Assert.Equal(new object[] { "S2", "Line2", "7", "" }, new object[] { motor.SubsystemId, motor.SubsystemName, motor.BusAddress, motor.AdditionalInfo });
        }
    }
}
