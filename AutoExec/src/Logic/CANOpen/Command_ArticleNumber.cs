/*
 * Prepares an SDO upload that reads one part of a node's article number from the ARTICLE_NUMBER
 * entry, with the subindex taken from the command text. execute finds the node by name and
 * rebuilds it when instance 0 is requested. It then writes the request into the inherited CanSDO
 * through TranslateSDO for the caller to send.
 */
using System;
namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Perfoms a read/split-up of the 16 bytes of the Satellite article-number and devision.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// </summary>
    class Command_ArticleNumber : Command
    {
        public Command_ArticleNumber() : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT) 
        {
            description = "Fetch Application version - Syntax: status rd modulenumber(i.e. u1 or i3)";
            index = DictionaryIndex.ARTICLE_NUMBER;
        }

        public override void execute(string[] strArr)
        {
            string rdwr = strArr[1].ToUpper();
            string peripheral = strArr[2].ToUpper();
            string dummyData = "";
            UInt16 instance = Convert.ToUInt16(strArr[4]);
            nodeid = (NodeID)systemDic.GetNodeID(peripheral);

            //Check if the node is SCU/SMU
            if (instance == 0 && nodeid != null)
            {
                uint tmpInstance = nodeid.INSTANCE;
                string tmpName = nodeid.NAME;

                //create SCU node..
                nodeid = new NodeID(instance, tmpInstance, tmpName);
            }


            if (nodeid != null)
            {
                // Unlike the other read commands, this one takes the subindex from strArr[5], so
                // the array needs six elements. For example, "x rd u1 - 0 2" reads subindex 2 of
                // U1 with instance 0. Int32.Parse throws on non-numeric text.
                subindex = Int32.Parse(strArr[5]);

                if (dummyData.Equals(""))
                    data = 0;
                else
                    data = Convert.ToInt32(dummyData);

                canid = new CanID(12, nodeid);
                sdo = null;
                if (rdwr.Equals("RD"))
                {
                    sdo = new SDOUpload(canid, index, (UInt32)subindex, data);

                }
                if (sdo != null)
                {
                    TranslateSDO(sdo);
                }
            }
        }

        public override void execute(object param)
        {
        }
    }
}
