/*
 * Lazily created singleton that sends board-level SDO commands over the CAN bus. Each public query
 * builds a parameter array, hands it to a Command subclass through execute and then calls SendSDO,
 * reading the reply from cmd.CanSDO. The constructor gets the CanbusManager, SystemDictionary and
 * GPIO singletons and activates the bus manager.
 */
using System;

namespace SuperSverker.logic.CANOpen
{
    public class CanOpenManager
    {
        private static CanOpenManager instance = null;

        private CanbusManager canbus;
        private SystemDictionary systemDictionary;
        private AccessWrapperGpio Gpio;
        private int binary_output_state = -1;

        /// <summary>
        /// Creating the manager also activates the CAN bus manager, so the first access to Instance
        /// enables the bus.
        /// </summary>
        private CanOpenManager()
        {
            canbus = CanbusManager.Instance;
            systemDictionary = SystemDictionary.Instance;
            Gpio = AccessWrapperGpio.Instance;
            canbus.ActivateManager();
        }

        public static CanOpenManager Instance
        {
             get 
            {
                if (instance == null)
                {
                    instance = new CanOpenManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Delegates shutdown to CanbusManager, which stops its threads and the controller.
        /// </summary>
        public void CloseInterface()
        {
            if (canbus != null)
            {
                canbus.CloseBusManager();
            }
        }

        /// <summary>
        /// Slot 1 carries "WR" and slot 4 the peripheral type as a decimal string; slots 0 and 3
        /// are left empty. Returns false only when SendSDO returns -1, so any other reply counts as
        /// success.
        /// </summary>
        public Boolean ResetBoard(String module, UInt32 peripheralType, UInt32 delay)
        {
            String[] param = new String[5];
            Int32 response_value = 0;

            Command cmd = new Command_Reset();
            cmd.SetTimeOut(delay);
            cmd.AddMode(2);

            param[0] = "";
            param[1] = "WR";
            param[2] = module;
            param[3] = "";
            param[4] = Convert.ToString(peripheralType);

            cmd.execute(param);
            // The mode is reset after execute and before sending, so it overrides whatever execute
            // put there.
            cmd.CanSDO.mode = 0;
            response_value = cmd.SendSDO();
            if (response_value == -1)
                return false;

            return true;
        }

        /// <summary>
        /// Return the status of a board on a specified address
        /// </summary>
        /// <param name="module">Name of the module</param>
        /// <param name="moduleAddress">Address on the bus</param>
        /// <param name="bootLoader">Test boards in boot loader or not</param>
        /// <param name="delay">Delay parameter for SDO command</param>
        /// <param name="data">Status data returned by the board</param>
        /// <returns>True if board response otherwise false.</returns>
        public Boolean GetBoardStatusSpecAddress(String module, Int32 moduleAddress, Boolean bootLoader, UInt32 delay, out UInt32 data)
        {
            String[] param = new String[6];
            Int32 response_value = 0;

            Command cmd = new Command_Status_SpecAddress();
            cmd.SetTimeOut(delay);

            param[0] = "";
            param[1] = "RD";
            param[2] = module;
            param[3] = "";
            param[4] = Convert.ToString(moduleAddress);
            // Convert.ToString on a Boolean gives "True" or "False".
            param[5] = Convert.ToString(bootLoader);

            cmd.execute(param);
            response_value = cmd.SendSDO();
            // data is always assigned from MDH, including when the method returns false, so
            // callers must check the return value first.
            data = (UInt32)cmd.CanSDO.MDH;

            // Success needs both a return value of exactly 8 and a low byte of MDL other than
            // 0x80; either one failing gives false.
            if (response_value == 8)
            {
                if ((cmd.CanSDO.MDL & 0xff) == 0x80)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same parameter layout as ResetBoard but with "RD"; returns true only when SendSDO
        /// returns 8, and data comes from MDH in every case.
        /// </summary>
        public Boolean GetBoardStatus(String module, UInt32 peripheralType, UInt32 delay, out UInt32 data)
        {
            String[] param = new String[5];
            Int32 response_value = 0;

            Command cmd = new Command_Status();
            cmd.SetTimeOut(delay);

            param[0] = "";
            param[1] = "RD";
            param[2] = module;
            param[3] = "";
            param[4] = Convert.ToString(peripheralType);

            cmd.execute(param);
            response_value = cmd.SendSDO();
            data = (UInt32)cmd.CanSDO.MDH;

            if (response_value == 8)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Identical to GetBoardStatus apart from the Command_SoftwareType command object.
        /// </summary>
        public Boolean GetSoftwareType(String module, UInt32 peripheralType, UInt32 delay, out UInt32 data)
        {
            String[] param = new String[5];
            Int32 response_value = 0;

            Command cmd = new Command_SoftwareType();
            cmd.SetTimeOut(delay);

            param[0] = "";
            param[1] = "RD";
            param[2] = module;
            param[3] = "";
            param[4] = Convert.ToString(peripheralType);

            cmd.execute(param);
            response_value = cmd.SendSDO();
            data = (UInt32)cmd.CanSDO.MDH;

            if (response_value == 8)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
