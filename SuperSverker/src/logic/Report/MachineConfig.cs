/*
 * Holds a recording's machine-level options as enum fields and exchanges them with a named
 * BulkParser section. Every enum ends in an Undefined member. The constructor sets most fields to
 * Undefined, and Transfer hands each field by ref to TransferItem under a fixed key, with
 * Undefined as the default argument. Recording.Transfer reaches this class through its
 * MACHINE_CONFIG subsection, and only when a MachineConfig object already exists or that
 * subsection is found.
 */
namespace SuperSverker.logic.Report
{
    public class MachineConfig
    {
		public enum NETFREQ { _50Hz = 0, _60Hz, _16Hz, Undefined };
		public enum STD { IEC = 0, IEEE, IEEE_30, Undefined };
        public enum EXPERTMODE { OFF = 0, ON, Undefined };
		public enum GENERATOR_CONFIG { Individual = 0, Parallel, Serial, Undefined };
		public enum U4_USAGE { DC_Supply = 0, Generator, Undefined };
		public enum SUPPLY_TYPE { DC = 0, AC, Undefined };
		public enum ZX_ON_OFF { OFF = 0, ON, Undefined };
		public enum SHOW3UO_ON_OFF { OFF = 0, ON, Undefined };

		public NETFREQ NetFreq;
		public STD Std;
		public EXPERTMODE ExpertMode;
		public GENERATOR_CONFIG CurrentGenConfig;
		public GENERATOR_CONFIG VoltageGenConfig;
		public U4_USAGE U4Config;
		public SUPPLY_TYPE SupplyType;
		public ZX_ON_OFF ZXConfig;
		public SHOW3UO_ON_OFF Show3UoConfig;

		public MachineConfig()
		{
			NetFreq = NETFREQ.Undefined;
			Std = STD.Undefined;
			ExpertMode = EXPERTMODE.Undefined;
			CurrentGenConfig = GENERATOR_CONFIG.Undefined;
			VoltageGenConfig = GENERATOR_CONFIG.Undefined;
			U4Config = U4_USAGE.Undefined;
			SupplyType = SUPPLY_TYPE.Undefined;
			Show3UoConfig = SHOW3UO_ON_OFF.Undefined;
		}

        /// <summary>
        /// Each TransferItem call pairs one key with one field, passing the field by ref so the
        /// same call can fill it or read it. The last argument is the enum's Undefined member,
        /// given as the default. The order of the calls sets the order of the items in the section.
        /// </summary>
        public void Transfer(BulkParser.Section sec)
        {
			sec.TransferItem("NET", ref NetFreq, NETFREQ.Undefined);
			sec.TransferItem("STD", ref Std, STD.Undefined);
            sec.TransferItem("EXPERTMODE", ref ExpertMode, EXPERTMODE.Undefined);
			sec.TransferItem("SHOW3UO", ref Show3UoConfig, SHOW3UO_ON_OFF.Undefined);
			sec.TransferItem("CURRENT_GEN", ref CurrentGenConfig, GENERATOR_CONFIG.Undefined);
			sec.TransferItem("VOLTAGE_GEN", ref VoltageGenConfig, GENERATOR_CONFIG.Undefined);
			sec.TransferItem("U4_USAGE", ref U4Config, U4_USAGE.Undefined);
			sec.TransferItem("SUPPLY_TYPE", ref SupplyType, SUPPLY_TYPE.Undefined);
			sec.TransferItem("ZX", ref ZXConfig, ZX_ON_OFF.Undefined);
        }

    }
}
