/*
 * Describes one step of a test sequence: its state type, how it reacts to a trip or to no trip,
 * its timing and its binary-input setup. Most settings live in the PROPERTY struct, which the
 * uppercase properties read and write, some with scaling or hex conversion. The constructor fills
 * preset values for each state type. Save2Reg, UpdateLocal2Reg and Reg2val store the struct as one
 * binary registry value through native calls, store the two name strings through
 * Microsoft.Win32.Registry, and pass the same subkey to bi_setup.
 */
using System;
using System.Windows.Forms;

using System.Runtime.InteropServices;

using SverkerDLL;

using Microsoft.Win32;

namespace SuperSverker.logic
{
	public class MachineState
	{
		public enum STATE_TYPE { OFF, ON, END_STATE, OFF_DELAY, OFF_DELAY_IDMT };
		public enum TRIP_TYPE { IGNORE, TRIP, REGISTER, TRIP_STOP_EXE };
		/// <summary>
		/// ON_NO_TRIP is an alias with the same value as NEXT_STATE, so the two compare equal.
		/// </summary>
		public enum NO_TRIP_TYPE { IGNORE, STOP_EXE, NEXT_STATE, ON_NO_TRIP = NEXT_STATE };
		/// <summary>
		/// Index of the prefault test's states in a recording (worksheets 1 to 3).
		/// </summary>
		public enum STATE_NR { PRETRIGGER = 0, FAULT, OFF_DELAY };

		/// <summary>
		/// Saved and read as one raw REG_BINARY block sized by Marshal.SizeOf, so the field order
		/// and types set the stored byte layout. Adding, removing or reordering fields changes that
		/// layout, and values saved with the old layout no longer line up.
		/// </summary>
		public struct PROPERTY
		{
			public STATE_TYPE state_type;
			public TRIP_TYPE do_on_trip;
			public TripPanelUpdateEventArgs.TIMER_MODE trip_display_mode;
			public float pdo_time;			/* pick up delay time */
			/// <summary>
			/// Stored scaled by one million and read through T_TIME, so T_TIME = 0.5 stores 500000.
			/// </summary>
			public float trip_time;
			public bool	start_trip_timer;
			public bool	BiOutOnOff;
			public bool last_state;
			public UInt16 trip_source;
			public NO_TRIP_TYPE do_on_no_trip;
		}

		public PROPERTY Property;

		public STATE_TYPE STATE_T
		{
			get { return Property.state_type; }
			set { Property.state_type = value; }
		}
		public TRIP_TYPE ON_TRIP
		{
			get { return Property.do_on_trip; }
			set { Property.do_on_trip = value; }
		}
		public NO_TRIP_TYPE ON_NO_TRIP
		{
			get { return Property.do_on_no_trip; }
			set { Property.do_on_no_trip = value; }
		}			
		public TripPanelUpdateEventArgs.TIMER_MODE T_MODE
		{
			get { return Property.trip_display_mode; }
			set { Property.trip_display_mode = value; }
		}
		/// <summary>
		/// Unlike T_TIME, this passes pdo_time through unscaled.
		/// </summary>
		public float M_TIME/* m delay */
		{
			get { return Property.pdo_time; }
			set { Property.pdo_time = value; }
		}
		public float T_TIME/* trip max time */
		{
			get { return Property.trip_time / 1000000f; }
			set { Property.trip_time = value * 1000000f; }
		}			
		/// <summary>
		/// Shows trip_source as hex with at least two digits, so 0x1E gives "1E". The setter parses
		/// hex, so "1e" stores 30; text that is not hex throws FormatException, and values above
		/// FFFF throw OverflowException.
		/// </summary>
		public String BI
		{
			get { return Property.trip_source.ToString("X02"); }
			set { Property.trip_source = Convert.ToUInt16(value, 16); }
		}
		public String STATE_NAME
		{
			get { return StateName; }
			set { StateName = value; }
		}
		public String TRIP_NAME
		{
			get { return TripFormat; }
			set { TripFormat = value; }
		}
		public bool TRIP_START
		{
			get { return Property.start_trip_timer; }
			set { Property.start_trip_timer = value; }
		}
		public bool BO
		{
			get { return Property.BiOutOnOff; }
			set { Property.BiOutOnOff = value; }
		}

		/// <summary>
		/// Created and set to defaults in the constructor, and saved and loaded under the same
		/// subkey as the state.
		/// </summary>
		public BI_SETUP bi_setup;

		public string VM
		{
			get 
			{ 
				return bi_setup.VOLTAGE_Mask.ToString("X02");
			}
		}
		public string NO
		{
			get { return bi_setup.NO_Mask.ToString("X02"); }
		}
		public string NC
		{
			get { return bi_setup.NC_Mask.ToString("X02"); }
		}
		public string CHG
		{
			get { return bi_setup.CHG_Mask.ToString("X02"); }
		}
		public string TRIP_M
		{
			get { return bi_setup.TRIP_OnOff_Mask.ToString("X02"); }
		}
		/// <summary>
		/// Stored as an int in thousandths: 2.5 becomes 2500. The cast truncates, so anything below
		/// one thousandth is lost.
		/// </summary>
		public float HT
		{
			get { return bi_setup.HT_Voltage/1000f; }
			set { bi_setup.HT_Voltage = (int)(value * 1000f); }
		}
		public float LT
		{
			get { return bi_setup.LT_Voltage/1000f; }
			set { bi_setup.LT_Voltage = (int)(value * 1000f); }
		}

		/// <summary>
		/// These two names are not part of PROPERTY, so they are saved as separate string values.
		/// </summary>
		public String StateName;
		public String TripFormat;

		/// <summary>
		/// Drops bit 0, then walks the remaining bits from low to high. Bits 1 to 7 print as their
		/// number, and bits 8 to 15 map onto the name table. Example: 0x0106 shifts to 0x83, whose
		/// set bits give i = 1, 2 and 8, so the result is "1,2,U1:CC". Bit 15 reaches index 7,
		/// "Error", so the index never leaves the table. A zero input gives "  ---".
		/// </summary>
		public static String GetTripSourceString(UInt16 trip_source)
		{
			string[] TripsU4_I3 = {	"U1:CC",	"U2:CC",	"U3:CC",	"U4:CC" , 
										"I1:OC","I2:OC","I3:OC",		"Error"	};

			String ret_str = "";
			int i;

			trip_source = (ushort)(trip_source >> 1);	// Mask out trip bit.
			i = 1;	// Start at one to have right calc of index.
			while (trip_source != 0)
			{
				if ((trip_source & 0x01) != 0)
				{
					if (ret_str.IsNullOrEmpty())
					{
						ret_str = (i >= 8 ? TripsU4_I3[i-8] : i.ToString());
					}
					else
					{
						ret_str += "," + (i >= 8 ? TripsU4_I3[i-8] : i.ToString());
					}
				}
				trip_source = (ushort)(trip_source >> 1);
				i++;
			}

			return !ret_str.IsNullOrEmpty() ? ret_str : "  ---";
		}


		/// <summary>
		/// NO_TIME is assigned to the float pdo_time, so it becomes 0.
		/// </summary>
		public const uint NO_TIME = 0;
		public const uint INFINIT_TIME = 0xffffffff;/* < (uint32_t)(-1) */

		#region Construct from DEFAULT types
		/// <summary>
		/// Fields that a case does not set keep their zero defaults. In particular trip_time and
		/// start_trip_timer are 0 and false for every type, and pdo_time is 0 for the ON and delay
		/// types. END_STATE is the only type that sets last_state. An integer cast to STATE_TYPE
		/// outside the listed values throws.
		/// </summary>
		public MachineState(STATE_TYPE type)
		{
			this.bi_setup = new BI_SETUP();
			this.bi_setup.SetDefault();
			switch( type )
			{
				case STATE_TYPE.OFF : 
					this.Property.state_type				= STATE_TYPE.OFF;
					this.Property.do_on_trip				= TRIP_TYPE.IGNORE;
					this.Property.do_on_no_trip				= NO_TRIP_TYPE.IGNORE;
					this.Property.trip_display_mode			= TripPanelUpdateEventArgs.TIMER_MODE.OFF; 
					this.Property.pdo_time					= NO_TIME;
					this.Property.BiOutOnOff				= false;
					this.Property.last_state				= false;
					this.Property.trip_source				= 0;

					this.StateName							= "OFF STATE";
					this.TripFormat							= " --- ";
					break;
				case STATE_TYPE.ON : 
					this.Property.state_type				= STATE_TYPE.ON;
					this.Property.do_on_trip				= TRIP_TYPE.IGNORE;
					this.Property.do_on_no_trip				= NO_TRIP_TYPE.IGNORE;
					this.Property.trip_display_mode			= TripPanelUpdateEventArgs.TIMER_MODE.OFF; 
					this.Property.BiOutOnOff				= true;
					this.Property.last_state				= false;
					this.Property.trip_source				= 0;

					this.StateName							= "ON STATE";
					this.TripFormat							= " -A- ";
					break;
				case STATE_TYPE.OFF_DELAY : 
					this.Property.state_type				= STATE_TYPE.OFF_DELAY;
					this.Property.do_on_trip				= TRIP_TYPE.IGNORE;
					this.Property.do_on_no_trip				= NO_TRIP_TYPE.IGNORE;
					this.Property.trip_display_mode			= TripPanelUpdateEventArgs.TIMER_MODE.OFF; 
					this.Property.BiOutOnOff				= true;
					this.Property.last_state				= false;
					this.Property.trip_source				= 0;

					this.StateName							= "OFF DELAY STATE";
					this.TripFormat							= " -A- ";
					break;
				case STATE_TYPE.OFF_DELAY_IDMT : 
					this.Property.state_type				= STATE_TYPE.OFF_DELAY_IDMT;
					this.Property.do_on_trip				= TRIP_TYPE.IGNORE;
					this.Property.do_on_no_trip				= NO_TRIP_TYPE.IGNORE;
					this.Property.trip_display_mode			= TripPanelUpdateEventArgs.TIMER_MODE.OFF; 
					this.Property.BiOutOnOff				= true;
					this.Property.last_state				= false;
					this.Property.trip_source				= 0;

					this.StateName							= "OFF DELAY STATE";
					this.TripFormat							= " -A- ";
					break;
				case STATE_TYPE.END_STATE :
					this.Property.state_type				= STATE_TYPE.END_STATE;
					this.Property.do_on_trip				= TRIP_TYPE.IGNORE;
					this.Property.do_on_no_trip				= NO_TRIP_TYPE.IGNORE;
					this.Property.trip_display_mode			= TripPanelUpdateEventArgs.TIMER_MODE.OFF;
					this.Property.pdo_time					= NO_TIME;
					this.Property.BiOutOnOff				= false;
					this.Property.last_state				= true;
					this.Property.trip_source				= 0;

					this.StateName							= "END STATE";
					this.TripFormat							= " -E- ";
					break;
				default:
					throw new Exception("Error: MachineState: No such state!");
			}
		}
		#endregion

		#region Registry Base functions
		/// <summary>
		/// Writes everything under reg_key\state_nr, so state 3 of "Base" goes to "Base\3". The
		/// binary struct goes first, then the two name strings, then bi_setup's own values.
		/// </summary>
		public void Save2Reg(string reg_key, UInt32 state_nr)
		{
			string State_key		= reg_key + "\\" + state_nr;
			UInt32 hKey;

			// We need to do a subkey to the basekey and setup some values.
			hKey = RegBinaryAccess.RegCreateKey(State_key);

			RegSetValueProperty(hKey, "Property", Property);

			RegBinaryAccess.RegCloseKey(hKey);

			// Do it again for the not yet supported RegBinary point.
			RegistryKey stKey				= Registry.LocalMachine.CreateSubKey(State_key);

			stKey.SetValue("State_Format", StateName, RegistryValueKind.String);
			stKey.SetValue("Trip_Format", TripFormat, RegistryValueKind.String);

			stKey.Close();

			bi_setup.Save2Reg(State_key);
		}

		/// <summary>
		/// Same steps as Save2Reg, except that bi_setup is written through its UpdateLocal2Reg.
		/// </summary>
		public void UpdateLocal2Reg(string reg_key, UInt32 state_nr)
		{
			string State_key		= reg_key + "\\" + state_nr;
			UInt32 hKey;

			// We need to do a subkey to the basekey and setup some values.
			hKey = RegBinaryAccess.RegCreateKey(State_key);

			RegSetValueProperty(hKey, "Property", Property);

			RegBinaryAccess.RegCloseKey(hKey);

			// Do it again for the not yet supported RegBinary point.
			RegistryKey stKey				= Registry.LocalMachine.CreateSubKey(State_key);

			stKey.SetValue("State_Format", StateName, RegistryValueKind.String);
			stKey.SetValue("Trip_Format", TripFormat, RegistryValueKind.String);

			stKey.Close();

			bi_setup.UpdateLocal2Reg(State_key);
		}

		/// <summary>
		/// Returns a negative error code if the struct cannot be read; in that case the names and
		/// bi_setup are left as they were. On success it returns the number of bytes read. Missing
		/// names fall back to "State x" and "Trip x". Because CreateSubKey is used, a missing
		/// subkey is created rather than reported.
		/// </summary>
		public int Reg2val(string reg_key, UInt32 state_nr)
		{
			int ret;
			string State_key		= reg_key + "\\" + state_nr;

			UInt32 hKey;

			hKey = RegBinaryAccess.RegCreateKey(State_key);

			if( (ret = RegReadValueProperty(hKey, "Property", ref Property)) < 0) 
			{ 
				RegBinaryAccess.RegCloseKey(hKey);
				return ret; 
			}

			RegBinaryAccess.RegCloseKey(hKey);

			// Do it again for the not yet supported RegBinary point.
			RegistryKey stKey				= Registry.LocalMachine.CreateSubKey(State_key);

			StateName						= (string)stKey.GetValue("State_Format", "State x");
			TripFormat						= (string)stKey.GetValue("Trip_Format", "Trip x");

			stKey.Close();

			bi_setup.Reg2val(State_key);
			return ret;
		}
		#endregion

		#region Registry Get'n'Set
		/// <summary>
		/// Passing PROPERTY by ref hands the struct's memory to the native call as the value
		/// buffer.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "RegSetValueEx")]static extern
			int RegSetValue_Property(UInt32 hKey, string lpValueName, int Reserved, UInt32 dwType, ref PROPERTY KeyEntry, int cbData);

		[DllImport("coredll.dll", EntryPoint = "RegQueryValueEx")]static extern
			int RegQueryValue_Property(UInt32 hKey, string lpValueName, int Reserved, out UInt32 dwType, ref PROPERTY KeyEntry, ref int lpcbData);

		/// <summary>
		/// Returns the native result code unchanged, which is 0 on success.
		/// </summary>
		private int RegSetValueProperty(UInt32 hKey, string KeyName, PROPERTY KeyEntry)
		{
			int iSize = Marshal.SizeOf(KeyEntry);

			int uRetVal = RegSetValue_Property(hKey, KeyName, 0,  RegBinaryAccess.REG_BINARY, ref KeyEntry, Marshal.SizeOf(KeyEntry));
			return(uRetVal);
		}

		/// <summary>
		/// iSize starts as the struct size, to give the buffer capacity, and comes back as the
		/// number of bytes actually read. A nonzero code is negated, so a missing value (error 2)
		/// gives -2.
		/// </summary>
		private int RegReadValueProperty(UInt32 hKey, string KeyName, ref PROPERTY KeyEntry)
		{
			UInt32 dwType;

			int iSize = Marshal.SizeOf(KeyEntry);

			int uRetVal = RegQueryValue_Property(hKey, KeyName, 0, out dwType, ref KeyEntry, ref iSize);
			if(uRetVal != 0) { return -uRetVal; }
			return iSize;
		}
		#endregion
	}
}
