using System;


namespace SverkerDLL.CANOpen
{
  /// <summary>
  /// Read-only request for object 0x6302 subindex 0; any command other than "RD" sends nothing.
  /// </summary>
  class Command_BLFlashCRC : Command
  {
    public Command_BLFlashCRC()
    {
      description = "BL Flash CRC - Syntax: status rd modulenumber(i.e. u1 or i3)";
      index = DictionaryIndex.READ_BL_FLASH_CRC;
    }

    public override void execute(string[] strArr)
    {
      string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
      string modID = strArr[(int)parameters.MODNAME].ToUpper();
      // Data is always empty here, so the upload carries 0.
      string dataValue = "";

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
	  data = Convert.ToInt32(dataValue);
	}
	// 3) Create CAN-id (USER)
	canid = new CanID(12, nodeid);

	// 4) Update SDO with correct values
	sdo = null;
	if (commandString.Equals("RD"))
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
