using System;

namespace SverkerDLL.CANOpen
{
	/// <summary>
	/// Reads or writes object 0xE006 on the named module; the value given in the command is scaled
	/// by 1000.
	/// </summary>
	class Command_Start : Command
	{
		public Command_Start()
		{
			index = DictionaryIndex.CG_PRELIM_START;
		}


		public override void execute(string[] strArr)
		{
			string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
			string modID = strArr[(int)parameters.MODNAME].ToUpper();
			string dataValue = strArr[(int)parameters.DATA].ToUpper();

			nodeid = systemDic.GetNodeID(modID);

			if (nodeid != null)
			{
				// 2) Get required parameters
				if (dataValue.Equals(""))
				{
					data = 0x00;
				}
				else
				{
					// Scales by 1000, so "5" sends 5000; values above 2147483 overflow the int
					// without an error.
					data = Convert.ToInt32(dataValue) * 1000;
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
