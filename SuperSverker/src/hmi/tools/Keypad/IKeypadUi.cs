/*
 * Lets keypad logic exit with a function, call SetVdcPower, and read or set the value text.
 */
namespace SuperSverker.hmi.tools.Keypad
{
    public interface IKeypadUi
    {
        void Exit(Enumerations.FunctionEnum function, bool absLimitCheck);
        void SetVdcPower();

        string ValueString { get; set; }
    }
}
