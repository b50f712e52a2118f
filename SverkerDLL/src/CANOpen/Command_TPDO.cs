/*
 * Reads or writes subindex 1 of one of six TPDO objects on a module and sends the SDO to the
 * module's request ID, 0x600 plus the node ID. The value written is a COB-ID with a top bit taken
 * from DATA.
 */
using System;

namespace SverkerDLL.CANOpen
{
	class Command_TPDO : Command
	{
		private uint func_code;
		public Command_TPDO(int number)
		{
			switch (number)
			{
				case 1:
					index = DictionaryIndex.TPDO1;
					func_code = FunctionCode.TPDO1;
					break;
				case 2:
					index = DictionaryIndex.TPDO2;
					func_code = FunctionCode.TPDO2;
					break;
				case 3:
					index = DictionaryIndex.TPDO3;
					func_code = FunctionCode.TPDO3;
					break;
				case 4:
					index = DictionaryIndex.TPDO4;
					func_code = FunctionCode.TPDO4;
					break;
				case 5:
					index = DictionaryIndex.TPDO5;
					func_code = FunctionCode.TPDO5;
					break;
				case 6:
					index = DictionaryIndex.TPDO6;
					func_code = FunctionCode.TPDO6;
					break;
				// Any number outside 1 to 6 falls back to TPDO1.
				default:
					index = DictionaryIndex.TPDO1;
					func_code = FunctionCode.TPDO1;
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
					if (func_code.Equals(FunctionCode.TPDO1))
					{
						// TPDO1 always uses the fixed COB-ID 0x199, whatever the node. DATA "1"
						// gives 0x80000199, because only the lowest bit of DATA lands in bit 31
						// and higher bits are shifted out.
						int cobid = 0x199;
						data = ((Convert.ToInt32(dataValue) << 31) | cobid);
					}
					else
					{
						// The other TPDOs build the COB-ID from their function code and the node.
						// For example, function code 3 and node 0x05 give 0x185.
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
