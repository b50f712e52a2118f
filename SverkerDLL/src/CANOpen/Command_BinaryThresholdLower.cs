using System;

namespace SverkerDLL.CANOpen
{
	/// <summary>
	/// Builds an SDO read or write of object 0x2125 subindex 0 on the module named in the command
	/// line.
	/// </summary>
	class Command_BinaryThresholdLower : Command
	{
		public Command_BinaryThresholdLower()
		{
			index = DictionaryIndex.BI_LOWER_THRESHOLD;
		}


		public override void execute(string[] strArr)
		{
			string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
			string modID = strArr[(int)parameters.MODNAME].ToUpper();
			string dataValue = strArr[(int)parameters.DATA].ToUpper();

			// Unknown module names give a null node id, and then nothing is sent.
			nodeid = systemDic.GetNodeID(modID);

			if (nodeid != null)
			{
				subindex = 0x00;

				// 2) Get required parameters
				if (dataValue.Equals(""))
				{
					// An empty data field sends 0, which is what a read request carries.
					data = 0x00;
				}
				else
				{
					// Non-numeric text throws a FormatException here, before any SDO is built.
					data = Convert.ToInt32(dataValue);
				}

				// 3) Create CAN-id (USER)
				canid = new CanID(12, nodeid);

				// 4) Update SDO with correct values
				sdo = null;
				// Only "RD" and "WR" build an SDO; any other command type leaves sdo null and
				// sends nothing.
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
