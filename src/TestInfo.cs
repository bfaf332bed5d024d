/*
 * Holds one adapter and protocol check that TestThread runs through RunTest. All values are fixed
 * at construction except ConnectionSpeed, which RunTest writes and TestThread reads.
 */
using System;

namespace DLATest
{
    public class TestInfo  
    {
        public string Protocol { get; private set; }
        public string ProtocolFriendlyName { get; private set; }
        public short DeviceId { get; private set; }
        public string Interface { get; private set; }
        public string AdapterName { get; private set; }
        public string ConnectionSpeed { get; set; }
        public TimeSpan TrafficCheckDuration { get; private set; }
        public TestType TestType { get; private set; }
        public InterfaceType InterfaceType { get; private set; }

        public TestInfo(string adapterName, TestType testType, string protocol, string protocolFriendlyName, short deviceId, InterfaceType interfaceType, string interfaceName, TimeSpan trafficCheckDuration)
        {
            AdapterName = adapterName;
            TestType = testType;
            Protocol = protocol;
            ProtocolFriendlyName = protocolFriendlyName;
            DeviceId = deviceId;
            InterfaceType = interfaceType;
            Interface = interfaceName;
            TrafficCheckDuration = trafficCheckDuration;
            // TestThread reads "0" as no detected speed. A channel 3 test that never connected
            // therefore does not cause the J1708 test to be skipped.
            ConnectionSpeed = "0";
        }
    }
}
