/*
 * Builds lists of the active current (CG) and voltage (VG) generators that are not in supply mode,
 * and tells callers which of these groups a node belongs to. Init must run first. It refills the
 * lists from DeviceDatabase, sets each normal-configuration flag true only when its type has no
 * such generator, and checks whether U4 is a supply. It then sends a resolution map to "IO" and
 * the CG names to SetZXatGenerationEnd. ErrorDisplayParameters only pairs a message list with a
 * code list.
 */
using System;
using System.Collections.Generic;

using SverkerDLL;
using SverkerDLL.CANOpen;
using SverkerDLL.Database;

namespace SuperSverker.logic.Sessions
{
    public class ErrorDisplayParameters
    {
        public List<string> errorMsgList;
        public List<string> errorCodeList;

        public ErrorDisplayParameters(List<string> msgList, List<string> codeList)
        {
            errorMsgList = msgList;
            errorCodeList = codeList;
        }
    }

    

    public class DevicConfiguration
    {
        #region Members

        /// <summary>
        /// Both flags stay true until Init finds a non-supply generator of their type.
        /// </summary>
        private bool CGConfiguration_Normal = true;
        private bool VGConfiguration_Normal = true;
        public bool VG4_IsSupply = false;

        /// <summary>
        /// Each string list runs parallel to its int list: entry i of both refers to the same
        /// generator.
        /// </summary>
        private List<string> cgConfigList_String = new List<string>();              // all actve CG, depending on IS_SUPPLY
        private List<string> vgConfigList_String = new List<string>();              // all active VG depending on IS_SUPPLY
        private List<int> cgConfigList_Int = new List<int>();
        private List<int> vgConfigList_Int = new List<int>();
        #endregion

        #region Constructor
        public DevicConfiguration()
        {
        }
        #endregion Constructor

        #region Methods
        public void Init()
        {
            cgConfigList_String.Clear();
            cgConfigList_Int.Clear();

            vgConfigList_String.Clear();
            vgConfigList_Int.Clear();

            List<GeneratorBase> activeDeviceList = DeviceDatabase.Instance.GetActiveGenerators();

            CGConfiguration_Normal = GetNodeList(activeDeviceList, (uint)DeviceTypeEnum.CG, ref cgConfigList_String, ref cgConfigList_Int);
            VGConfiguration_Normal = GetNodeList(activeDeviceList, (uint)DeviceTypeEnum.VG, ref vgConfigList_String, ref vgConfigList_Int);
            VG4_IsSupply = VG4IsSupply(activeDeviceList);

            CanOpenManager.Instance.SetVamMicroResolution("IO", new Dictionary<uint, uint>(){{1, 0},{2, 0},{3, 1}});
            // store IO resolution
            VoltAmpereMeter.Instance.VAMMicroResolution = 1;

            // Set ZX at gen end
            List<string> zxCG = new List<string>();
            // Unlike GetNodeList, this tests Generator_Setup.deviceType and also keeps CGs in
            // supply mode.
            foreach (GeneratorBase generator in activeDeviceList)
            {
               if (generator.Generator_Setup.deviceType == (long)DeviceTypeEnum.CG)
                    zxCG.Add(generator.NAME);

            }
            if (zxCG != null)
                SverkerDLL.CANOpen.CanOpenManager.Instance.SetZXatGenerationEnd(zxCG, this.IS_NORMAL_CONFIG_CG);
        }


        private bool VG4IsSupply(List<GeneratorBase> deviceList)
        {
            bool devicePresent = false;            
            foreach (GeneratorBase generator in deviceList)
            {
                // Only a generator named exactly "U4" with IS_SUPPLY set counts, and the loop
                // stops at the first match.
                if (generator.NAME.Equals("U4") && (generator.IS_SUPPLY))
                {
                    devicePresent = true;
                    break;
                }
            }
            return devicePresent;
        }
        #endregion Methods

        #region Public access

        public bool IS_NORMAL_CONFIG_VG
        {
            get { return VGConfiguration_Normal; }
        }

        public bool IS_NORMAL_CONFIG_CG
        {
            get { return CGConfiguration_Normal; }
        }

       /// <summary>
       /// Returns the CG list if it holds the instance, checking CG first, then the VG list, and
       /// otherwise a new one-item list. For example, with CG [1,2], asking for 2 gives [1,2] and
       /// asking for 9 gives [9]. A returned group is the field itself, so changing it changes this
       /// object until the next Init.
       /// </summary>
       public List<int> GetNodeList_Int(int nodeInstance)
        {
            List<int> resultVal = new List <int>();

            if (cgConfigList_Int.Contains(nodeInstance))
                resultVal = cgConfigList_Int;
            else if (vgConfigList_Int.Contains(nodeInstance))
                resultVal = vgConfigList_Int;
            else
                resultVal.Add(nodeInstance);

            return resultVal;
        }

        /// <summary>
        /// Same lookup as GetNodeList_Int, done by generator name.
        /// </summary>
        public List<string> GetNodeList_String(string nodeInstance)
        {
            List<string> resultVal = new List<string>();

            if (cgConfigList_String.Contains(nodeInstance))
                resultVal = cgConfigList_String;
            else if (vgConfigList_String.Contains(nodeInstance))
                resultVal = vgConfigList_String;
            else
                resultVal.Add(nodeInstance);

            return resultVal;
        }

        /// <summary>
        /// Fills both lists with generators whose DEVICE_TYPE equals phType and whose MODE is not
        /// SUPPLY. It returns true only when no such generator exists.
        /// </summary>
        private bool GetNodeList(List<GeneratorBase> deviceList, uint phType, ref List<string> stringList, ref List<int> intList)
        {
            bool resultVal = true;

            stringList.Clear();
            intList.Clear();

            SystemDictionary systemDictionary = SystemDictionary.Instance;

            foreach (GeneratorBase generator in deviceList)
            {
                // Generator type (current/voltage) and IS_SUPPLY
                if ((uint)generator.DEVICE_TYPE == phType && (generator.MODE != GeneratorModeEnum.SUPPLY))
                {
                    stringList.Add(generator.NAME);
                    // The node ID is looked up in SystemDictionary by name, and its INSTANCE is
                    // stored as an int.
                    intList.Add((int)systemDictionary.GetNodeID(generator.NAME).INSTANCE);
                    resultVal = false;
                }
            }
            return resultVal;
        }


        #endregion
    }//eoc
}
