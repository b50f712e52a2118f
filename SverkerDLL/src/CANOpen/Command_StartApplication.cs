/*
 * Reads or writes the start-application object on the module named in MODNAME. DATA is sent as the
 * SDO value to the module's request ID.
 */
using System;

namespace SverkerDLL.CANOpen
{
  class Command_StartApplication : Command
  {
    public Command_StartApplication()
    {
      index = DictionaryIndex.START_APPLICATION;
    }


    public override void execute(string[] strArr)
    {
      string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
      string modID = strArr[(int)parameters.MODNAME].ToUpper();
      string dataValue = strArr[(int)parameters.DATA].ToUpper();
			// EXTRA must be a number from 0 to 65535, or this line throws before any lookup.
			ushort extra = Convert.ToUInt16(strArr[(int)parameters.EXTRA]);

      nodeid = systemDic.GetNodeID(modID);

			if (nodeid != null)
			{
				// EXTRA 0 drops the module-type bits and addresses the instance alone, so node
				// 0x23 becomes 0x03. Any other value keeps the node as found and is not used
				// further.
				if (extra == 0)
				{
					uint instance = nodeid.INSTANCE;
					nodeid = new NodeID(extra, instance);
				}
				// 2) Get required parameters
				if (dataValue.Equals(""))
				{
					data = 0x00;
				}
				else
				{
					data = Convert.ToInt32(dataValue);
				}
				// 3) Create CAN-id (USER)
				canid = new CanID(12, nodeid);

				// 4) Update SDO with correct values
				sdo = null;
				if (commandString.Equals("RD"))
					sdo = new SDOUpload(canid, index, subindex, data);

				if (commandString.Equals("WR"))
					sdo = new SDODownload(canid, index, subindex, data);

				// 5) Check if an SDO was created
				if (sdo != null)
				{
					// 6) Send on queue to peripheric
					TranslateSDO(sdo);
				}
			}
    }

    public override void execute(object param)
    {
    }
  }
}
