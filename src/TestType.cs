/*
 * Names five test kinds, J1708, PLC and three CAN channels, numbered 0–4.
 */
namespace DLATest
{
    public enum TestType
    {
        J1708 = 0,
        PLC = 1,
        CanAutoChannel1 = 2,
        CanAutoChannel2 = 3,
        CanAutoChannel3 = 4
    }
}
