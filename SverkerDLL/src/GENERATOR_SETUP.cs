/*
 * Holds one device's setup and moves it to and from its Devices\<nameId> subkey under the
 * local-machine key SOFTWARE\Sverker900. Reg2val reads the option DWORDs and a five-byte
 * DEVICE_SETUP blob into the fields. Save2Reg writes the five setup fields back as that blob, and
 * SaveEnabled2Reg writes isEnabled as AVAILABLE. The device name is kept packed into a 64-bit
 * integer through the nameId property.
 */
using System;
using System.Text;
using Microsoft.Win32;

namespace SverkerDLL
{
    public class GENERATOR_SETUP
    {
        public ulong nameIdUInt64;
        public Int32 canBeSlave;
        public Int32 canBeMaster;
        public Int32 deviceType;

        public bool isActive;
        public bool isAc;
        public GeneratorModeEnum mode; 
        public bool isSupply;

        public Int32 isEnabled;
        public Int32 connectedDevices;

        /// <summary>
        /// Packs up to 8 UTF-8 bytes into nameIdUInt64 in BitConverter's machine byte order,
        /// zero-padding short names; the getter decodes all 8 bytes and trims NUL characters from
        /// both ends. Example: "GEN1" becomes bytes 47 45 4E 31 00 00 00 00 and reads back as
        /// "GEN1". A name longer than 8 encoded bytes makes the setter throw.
        /// </summary>
        public string nameId
        {
            get
            {
                Byte[] bytes = BitConverter.GetBytes(nameIdUInt64);
                string str = UTF8Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                return str.Trim('\0');
            }

            set
            {
                Byte[] bytes = new Byte[8];
                UTF8Encoding.UTF8.GetBytes(value, 0, value.Length, bytes, 0);
                nameIdUInt64 = BitConverter.ToUInt64(bytes, 0);
            }
        }       
        public GENERATOR_SETUP()
        {

        }
        /// <summary>
        /// Fields not passed in (the name, option flags, deviceType and isEnabled) keep their zero
        /// defaults.
        /// </summary>
        public GENERATOR_SETUP(
             bool isActive,
             bool isAc,
             GeneratorModeEnum mode,
             bool isSupply,

             Int32 connectedDevices)
        {
            this.isActive = isActive;
            this.isAc = isAc;
            this.mode = mode;
            this.isSupply = isSupply;
            this.connectedDevices = connectedDevices;          
        }

        /// <summary>
        /// Every field is a value type, so the copy shares no mutable state with the original.
        /// </summary>
        public GENERATOR_SETUP ShallowCopy()
        {
            return (GENERATOR_SETUP)this.MemberwiseClone();
        }      

        public void Save2Reg(string nameId)
        {            
            string regPath = @"SOFTWARE\Sverker900\Devices\" +nameId;       
            RegistryKey key = Registry.LocalMachine.CreateSubKey(regPath);
            if (key != null)
            {     
                // The byte order is isActive, isAc, mode, isSupply, connectedDevices, and Reg2val
                // reads by the same indexes, so both must change together. Convert.ToByte throws
                // when connectedDevices or the mode value lies outside 0 to 255.
                Byte[] _setup = new Byte[]{
                                        Convert.ToByte(this.isActive),
                                        Convert.ToByte(this.isAc),
                                        Convert.ToByte(this.mode), 
                                        Convert.ToByte(this.isSupply),
                                        Convert.ToByte(this.connectedDevices) 
												};
  
                key.SetValue("DEVICE_SETUP", _setup, RegistryValueKind.Binary);	
                key.Close();
            }
            else throw new Exception("Error: RegCreateKey: DEVICE_SETUP");
		}

		public void SaveEnabled2Reg(string nameId)
		{            
			string regPath = @"SOFTWARE\Sverker900\Devices\" + nameId;
			RegistryKey key = Registry.LocalMachine.CreateSubKey(regPath);
			if (key != null)
			{
				// Stored as a DWORD; SystemDictionary loads a device only when this value is
				// exactly 1.
				key.SetValue("AVAILABLE", this.isEnabled);	
				key.Close();
			}
			else
				throw new Exception("Error: RegCreateKey: DEVICE_SETUP");
		}
        public void Reg2val(string nameId)
        {
            string regPath = @"SOFTWARE\Sverker900\Devices\" + nameId;
            RegistryKey key = Registry.LocalMachine.OpenSubKey(regPath);
            // When the subkey is missing, the method returns without changing any field or
            // throwing.
            if (key != null)
            {
                 this.nameId = nameId;

                object obj = key.GetValue("SLAVEOPTION");                     
                if (obj != null)
                    this.canBeSlave =  (Int32)obj;
                else throw new Exception("Error: GetValue: SLAVEOPTION");

                obj = key.GetValue("MASTEROPTION");                     
                if (obj != null)                    
                    this.canBeMaster = (Int32)obj;
                else throw new Exception("Error: GetValue: MASTEROPTION");

                obj = key.GetValue("TYPE");                     
                if (obj != null)
                    this.deviceType = (Int32)obj;
                else throw new Exception("Error: GetValue: TYPE");

                obj = key.GetValue("AVAILABLE");                     
                if (obj != null)
                    this.isEnabled = (Int32)obj;
                else throw new Exception("Error: GetValue: AVAILABLE");

                // The current fields are passed as the default, so a missing DEVICE_SETUP value
                // reads back the object's own values and leaves the fields as they were.
                Byte[] _setup = new Byte[]{
                                        Convert.ToByte(this.isActive),
                                        Convert.ToByte(this.isAc),
                                        Convert.ToByte(this.mode), 
                                        Convert.ToByte(this.isSupply),
                                        Convert.ToByte(this.connectedDevices) };

                obj = key.GetValue("DEVICE_SETUP", _setup);
                if (obj != null)
                {
                    // A stored blob shorter than five bytes makes the indexing throw; any bytes
                    // after the fifth are ignored.
                    Byte[] _val = (Byte[])obj;
                    this.isActive = Convert.ToBoolean(_val[0]);
                    this.isAc = Convert.ToBoolean(_val[1]);
                    this.mode = (GeneratorModeEnum)_val[2];
                    this.isSupply = Convert.ToBoolean(_val[3]);
                    this.connectedDevices = Convert.ToInt32(_val[4]);
                }
                else throw new Exception("Error: GetValue: DEVICE_SETUP");

                key.Close();
            } 
        }	 
	}
}
