/*
 * Builds an SDO read or write of the emergency object for the module named in MODNAME. It sends
 * the SDO to the node's request ID, function code 12, which is 0x600 plus the node ID.
 */
using System;

namespace SverkerDLL.CANOpen
{
	class Command_Emergency : Command
	{
		private uint func_code;
		public Command_Emergency()
		{

			index = DictionaryIndex.EMERGENCY;
			func_code = FunctionCode.EMERGENCY;
		}
		public override void execute(string[] strArr)
		{
			string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
			string modID = strArr[(int)parameters.MODNAME].ToUpper();
			string dataValue = strArr[(int)parameters.DATA].ToUpper();
			string broadCast = strArr[(int)parameters.EXTRA].ToUpper();

			nodeid = systemDic.GetNodeID(modID);
			// When EXTRA is "FALSE", the module-type bits are dropped so the ID uses the instance
			// alone. For example, node 0x23 becomes 0x03.
			if (nodeid != null && broadCast.Equals("FALSE"))
			{
				uint instance = nodeid.INSTANCE;
				nodeid = new NodeID(0, instance);
			}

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
					CanID tmpCanId = new CanID(func_code, nodeid);
					// Only the lowest bit of DATA lands in bit 31. The rest is the node's
					// emergency CAN ID, masked to 16 bits.
					data = ((Convert.ToInt32(dataValue) << 31) | (int)tmpCanId.VALUE & 0xFFFF);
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
