using System.Linq;
using SverkerDLL;

namespace SuperSverker.hmi.tools
{
    /// <summary>
    /// Connection modes of the current generators I1 to I3, as GeneratorSetupVoltageConnection is
    /// for the voltage generators. I3 is the master, as DeviceDatabase reads the group; I1 and I2
    /// follow it.
    /// </summary>
    public class GeneratorSetupCurrentConnection : GeneratorConnectionSetup
    {
        public GeneratorSetupCurrentConnection() : base()
        {

        }

        public override bool enabled()
        {
            return masterId != null && slaveId_1 != null && slaveId_2 != null;
        }

        public override void normalClick()
        {
            mode = GeneratorModeEnum.NORMAL;
            foreach (GeneratorBase gen in setupList.Where(x => x != null))
            {
                gen.MODE = GeneratorModeEnum.NORMAL;
                gen.CONNECTED_DEVICES = 0;
                gen.ACTIVE = true;
            }
        }

        public override void serialClick()
        {
            mode = GeneratorModeEnum.SERIAL;
            SetGroup(GeneratorModeEnum.SERIAL1, GeneratorModeEnum.SERIAL2, 0, true);
        }

        public override void parallelClick()
        {
            mode = GeneratorModeEnum.PARALLEL;
            SetGroup(GeneratorModeEnum.PARALLEL1, GeneratorModeEnum.PARALLEL2, 3, true);
        }

        private void SetGroup(GeneratorModeEnum master, GeneratorModeEnum slave, int connectedDevices, bool active)
        {
            for (int i = 0; i < 3; i++)
            {
                setupList.ElementAt(i).ACTIVE = active;
                setupList.ElementAt(i).MODE = i == 2 ? master : slave;
                setupList.ElementAt(i).CONNECTED_DEVICES = connectedDevices;
            }
        }

        /// <summary>
        /// The list is rebuilt in the fixed order I1..I3. Without all three no combination is
        /// possible and every present output is independent.
        /// </summary>
        protected override void initConnection()
        {
            setupList.Clear();
            setupList.Add(db.GetGenerator("I1"));
            setupList.Add(db.GetGenerator("I2"));
            setupList.Add(db.GetGenerator("I3"));

            masterId = slaveId_1 = slaveId_2 = null;
            mode = GeneratorModeEnum.NORMAL;

            if (setupList.Any(x => x == null))
            {
                foreach (GeneratorBase gen in setupList.Where(x => x != null))
                {
                    gen.MODE = GeneratorModeEnum.NORMAL;
                    gen.CONNECTED_DEVICES = 0;
                }
                return;
            }

            masterId = setupList.ElementAt(2).NAME;
            slaveId_1 = setupList.ElementAt(0).NAME;
            slaveId_2 = setupList.ElementAt(1).NAME;

            // The group mode is read back from the master output, as for the voltage generators;
            // the followers take the master's role and active state.
            GeneratorModeEnum stored = setupList.ElementAt(2).MODE;
            bool active = setupList.ElementAt(2).ACTIVE;
            if (stored == GeneratorModeEnum.SERIAL1 || stored == GeneratorModeEnum.SERIAL)
            {
                mode = GeneratorModeEnum.SERIAL;
                SetGroup(GeneratorModeEnum.SERIAL1, GeneratorModeEnum.SERIAL2, 0, active);
            }
            else if (stored == GeneratorModeEnum.PARALLEL1 || stored == GeneratorModeEnum.PARALLEL)
            {
                mode = GeneratorModeEnum.PARALLEL;
                SetGroup(GeneratorModeEnum.PARALLEL1, GeneratorModeEnum.PARALLEL2, 3, active);
            }
        }
    }
}
