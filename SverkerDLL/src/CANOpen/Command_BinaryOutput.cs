using System;

namespace SverkerDLL.CANOpen
{
	/// <summary>
	/// Reads or writes the binary output object 0x6200 subindex 1 on the named module.
	/// </summary>
	class Command_BinaryOutput : Command
	{
		public Command_BinaryOutput()
		{
			index = DictionaryIndex.WRITE_OUTPUT_8BIT;
			subindex = 0x01;
		}


		public override void execute(string[] strArr)
		{
			string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
			string modID = strArr[(int)parameters.MODNAME].ToUpper();
			string dataValue = strArr[(int)parameters.DATA].ToUpper();

			// A null node id means the module name was not found, so the whole request is skipped.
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
					// The decimal text is sent as is; a non-number throws a FormatException.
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
