/*
 * Builds a STATUS_REGISTER read, subindex 0. It targets either the node looked up by module name
 * or, for configured addresses 0 to 15, a NodeID rebuilt from a peripheral type and that address.
 * Its base mode is WAIT alone, so unlike Command_Status it waits for a reply without the
 * error-frame check bit.
 */
using SuperSverker.logic.CANOpen;

namespace SuperSverker.logic.CANOpen
{
    class Command_Status_SpecAddress : Command
    {
        public Command_Status_SpecAddress()
            : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT)
        {
            description = "Status request - Syntax: status rd modulenumber(i.e. u1 or i3)";

            // status index
            index = DictionaryIndex.STATUS_REGISTER;
        }

        public override void execute(string[] subCmds)
        {
            string cmd = subCmds[1].ToUpper();
            string module = subCmds[2].ToUpper();
            string dataStr = "";
            // configured_spec_address
            uint configured_spec_address = System.Convert.ToUInt32(subCmds[4]);
            // use SPECobject (max) address or not?          
            bool force_peripheral_SPEC_address;
            // Convert.ToBoolean accepts True or False in any letter case and throws
            // FormatException on other text. subCmds therefore needs at least six items.
            if (System.Convert.ToBoolean(subCmds[5]))
                force_peripheral_SPEC_address = true;
            else
                force_peripheral_SPEC_address = false;

            nodeid = systemDic.GetNodeID(module);

            // Address 3 with the force flag set gives NodeID(0, 3), and without the flag it keeps
            // the looked-up PERIPHTYPE. Address 0 keeps PERIPHTYPE with address 0. Addresses above
            // 15 keep the looked-up node unchanged.
            if (configured_spec_address <= 0x0F)
            {
                uint perpType;
                
                if (configured_spec_address == 0)
                    perpType = nodeid.PERIPHTYPE;
                else
                {
                    if (force_peripheral_SPEC_address)
                        perpType = 0;   // revert to non-calibrating mode (ie for standalone boards)
                    else
                     perpType = nodeid.PERIPHTYPE;
                }
                nodeid = new NodeID(perpType, configured_spec_address);
            }

            if (nodeid != null)
            {
                subindex = 0;

                if (dataStr.Equals(""))
                    data = 0;
                else
                    data = System.Convert.ToInt32(dataStr);

                canid = new CanID(FunctionCode.SDORX, nodeid);

                sdo = null;
                // Create 
                if (cmd.Equals("RD")) sdo = new SDOUpload(canid, index, (uint)subindex, data);

                if (sdo != null) TranslateSDO(sdo);
            }
        }

        public override void execute(object param)
        {
        }
    }
}
