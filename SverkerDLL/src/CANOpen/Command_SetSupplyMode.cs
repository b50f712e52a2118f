using System;


namespace SverkerDLL.CANOpen
{
  /// <summary>
  /// Reads or writes the supply mode object 0x6640 on the named module.
  /// </summary>
  class Command_SetSupplyMode : Command
  {
    public Command_SetSupplyMode()
    {
      index = DictionaryIndex.VG_SUPPLY_ON_OFF;
    }


    public override void execute(string[] strArr)
    {
			string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
			string modID = strArr[(int)parameters.MODNAME].ToUpper();
			string dataValue = strArr[(int)parameters.DATA].ToUpper();

			nodeid = systemDic.GetNodeID(modID);

			// An unknown module name gives a null node id, and no request is sent.
			if (nodeid != null)
			{
				
				// 2) Get required parameters
				if (dataValue.Equals(""))
				{
					data = 0x00;
				}
				else
				{
					// A non-numeric data field throws a FormatException here.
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
