using System;


namespace SverkerDLL.CANOpen
{
	/// <summary>
	/// Read-only request for object 0x100A subindex 0; any command other than "RD" sends nothing.
	/// </summary>
	class Command_AppMainVersion : Command
	{
		public Command_AppMainVersion()
		{
			description = "Fetch Application version - Syntax: status rd modulenumber(i.e. u1 or i3)";
			index = DictionaryIndex.SW_MAIN_VERSION;
		}

		public override void execute(string[] strArr)
		{
			string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
			string modID = strArr[(int)parameters.MODNAME].ToUpper();
			// Data is always empty here, so the request always carries 0.
			string dataValue = "";

			// An unknown module name gives a null node id, and nothing is sent.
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
