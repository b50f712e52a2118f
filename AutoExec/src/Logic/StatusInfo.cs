using AutoExec.Logic.CANOpen;
using AutoExec.Logic;

namespace AutoExec.Logic
{
}
