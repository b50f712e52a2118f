/*
 * Builds an SDO upload request that reads a node's application version, major or minor, as chosen
 * once in the constructor. execute resolves the node named in strArr[2], then fills the inherited
 * CanSDO through TranslateSDO for a read. Nothing is sent here; the caller sends afterwards
 * through the base class.
 */
using System;
namespace AutoExec.Logic.CANOpen
{
    /// <summary>
    /// Fetch application version.
    /// Syntax: status rd modulenumber (i.e. u1 or i3). 
    /// </summary>
    class Command_AppVersion : Command
    {
        /// <summary>
        /// MajorVersion selects READ_APP_MAJ_VER or READ_APP_MINOR_VER. The index is fixed for the
        /// life of the object, so reading both values needs two instances.
        /// </summary>
        public Command_AppVersion(bool MajorVersion) : base(AccessWrapperCanbus.CAN_TX_MODE_WAIT)
        {
            description = "Fetch Application version - Syntax: status rd modulenumber(i.e. u1 or i3)";
            if (MajorVersion)
            {
                index = DictionaryIndex.READ_APP_MAJ_VER;
            }
            else
            {
                index = DictionaryIndex.READ_APP_MINOR_VER;
            }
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
                // Dereferences nodeid only when a node was found.
                uint tmpInstance = nodeid.INSTANCE;
                string tmpName = nodeid.NAME;

                //create SCU node..
                nodeid = new NodeID(instance, tmpInstance, tmpName);
            }


            if (nodeid != null)
            {
                subindex = 0;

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
                // Any verb other than RD leaves sdo null, so CanSDO keeps the fields set by the
                // constructor or by an earlier execute.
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
