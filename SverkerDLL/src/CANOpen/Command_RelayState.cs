using System;

namespace SverkerDLL.CANOpen
{
  /// <summary>
  /// Reads or writes relay object 0x2300: the worksheet number (DATA) goes in the low byte and the
  /// caller's timestamp (EXTRA), rounded to the nearest multiple of 256, above it.
  /// </summary>
  class Command_RelayState : Command
  {
    public Command_RelayState()
    {
      index = 0x2300;
    }


    public override void execute(string[] strArr)
    {
      string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
      string modID = strArr[(int)parameters.MODNAME].ToUpper();
      string dataValue = strArr[(int)parameters.DATA].ToUpper();
      // EXTRA, the timestamp, must be a decimal number; a missing or bad value throws before any
      // lookup.
      uint relayReg = Convert.ToUInt32(strArr[(int)parameters.EXTRA]);

      nodeid = systemDic.GetNodeID(modID);

      if (nodeid != null)
      {
				subindex = 0x00;
				// 2) Get required parameters
				if (relayReg > 0)
        {
          // Adding 0x80 and clearing the low byte rounds the timestamp to the nearest multiple of
          // 256 (0x17F gives 0x100, 0x180 gives 0x200) and leaves the low byte free for the
          // worksheet.
          relayReg += 0x80;
          relayReg &= 0xFFFFFF00;
        }
				if (dataValue.Equals(""))
				{
					data = 0x00;
				}
				else
				{
					// Only the low 8 bits of the worksheet number are kept, so it cannot overwrite the
					// timestamp bits.
					data = (int)(Convert.ToInt32(dataValue) & 0xFF);
				}

        data |= (Int32)relayReg;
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
