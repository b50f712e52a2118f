using System;

namespace SverkerDLL.CANOpen
{
	/// <summary>
	/// Reads or writes the output range object 0xE003 subindex 0 on the named module.
	/// </summary>
	class Command_OutputRange : Command
	{
		public Command_OutputRange()
		{
			index = DictionaryIndex.CG_PRELIM_RANGE;
		}

		public override void execute(string[] strArr)
		{
			string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
			string modID = strArr[(int)parameters.MODNAME].ToUpper();
			string dataValue = strArr[(int)parameters.DATA].ToUpper();

			nodeid = systemDic.GetNodeID(modID);

			// An unknown module name gives a null node id, and nothing is sent.
			if (nodeid != null)
			{
				subindex = 0x00;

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
