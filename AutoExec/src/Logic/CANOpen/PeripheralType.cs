/*
 * Names four ushort peripheral type codes, BL, VG, CG and IO, numbered 0 to 3.
 */
namespace AutoExec.Logic.CANOpen
{
  internal class PeripheralType
  {
    public const ushort BL = 0;
    public const ushort VG = 1;
    public const ushort CG = 2;
    public const ushort IO = 3;
  }
}
