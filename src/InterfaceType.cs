/*
 * Names two interface kinds, USB and WiFi, explicitly numbered 0 and 1.
 */
namespace DLATest
{
    public enum InterfaceType
    {
        USB = 0,
        WiFi = 1
    }
}
