/*
 * Reads or writes subindex 1 of one of four RPDO objects on a module and sends the SDO to the
 * module's request ID, 0x600 plus the node ID. The value written is a COB-ID with a top bit taken
 * from DATA.
 */
using System;

namespace SverkerDLL.CANOpen
{
	class Command_RPDO : Command
	{
		private uint func_code;
		public Command_RPDO(int number)
		{
			switch (number)
			{
				case 1:
					index = DictionaryIndex.RPDO1;
					func_code = FunctionCode.RPDO1;
					break;
				case 2:
					index = DictionaryIndex.RPDO2;
					func_code = FunctionCode.RPDO2;
					break;
				case 3:
					index = DictionaryIndex.RPDO3;
					func_code = FunctionCode.RPDO3;
					break;
				case 4:
					index = DictionaryIndex.RPDO4;
					func_code = FunctionCode.RPDO4;
					break;
				// Any number outside 1 to 4 falls back to RPDO1.
				default:
					index = DictionaryIndex.RPDO1;
					func_code = FunctionCode.RPDO1;
					break;
			}
		}
		public override void execute(string[] strArr)
		{
			string commandString = strArr[(int)parameters.COMMAND_TYPE].ToUpper();
			string modID = strArr[(int)parameters.MODNAME].ToUpper();
			string dataValue = strArr[(int)parameters.DATA].ToUpper();

			nodeid = systemDic.GetNodeID(modID);
			if (nodeid != null)
			{
				subindex = 0x01;

				// 2) Get required parameters
				if (dataValue.Equals(""))
				{
					data = 0x00;
				}
				else
				{
					if (func_code.Equals(FunctionCode.RPDO1))
					{
						// RPDO1 always uses the fixed COB-ID 0x199, whatever the node. DATA "1"
						// gives 0x80000199, because only the lowest bit of DATA lands in bit 31.
						int cobid = 0x199;
						data = ((Convert.ToInt32(dataValue) << 31) | cobid);
					}
					else
					{
						// The other RPDOs build the COB-ID from their function code and the node,
						// masked to 16 bits.
						CanID tmpCanId = new CanID(func_code, nodeid);
						data = ((Convert.ToInt32(dataValue) << 31) | (int)tmpCanId.VALUE & 0xFFFF);
					}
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
