using System;

namespace SverkerDLL.CANOpen
{
  /// <summary>
  /// Always sends an upload of object 0x2201 whatever the command type is, so a write never
  /// happens.
  /// </summary>
  class Command_GetVoltage : Command
  {
    public Command_GetVoltage()
    {
      description = "Get Voltage - ";
      index = DictionaryIndex.VM_VOLTAGE_RMS;
    }

    public override void execute(string[] strArr)
    {
      string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
      string modID = strArr[(int)parameters.MODNAME].ToUpper();
      string dataValue = strArr[(int)parameters.DATA].ToUpper();

      nodeid = systemDic.GetNodeID(modID);

      if (nodeid != null)
      {
	// End-Item Null representation
	subindex = 0x00;

	// 2) Get required parameters
	if (dataValue.Equals(""))
	{
	  data = 0x00;
	}
	else
	{
	  // A non-empty data field must be numeric, or this throws even though the request is a read.
	  data = Convert.ToInt32(dataValue);
	}
	// 3) Create CAN-id (USER)
	canid = new CanID(12, nodeid);

	// 4) Update SDO with correct values
	sdo = null;
	sdo = new SDOUpload(canid, index, subindex, data);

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
