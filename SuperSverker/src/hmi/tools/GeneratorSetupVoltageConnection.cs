/*
 * Builds and maintains a group of four generators fetched by the names U1 to U4, where U1 leads,
 * U2 and U3 follow, and U4 either joins as a third follower or runs on its own as a supply.
 * initConnection fills setupList in that fixed order, sets the id fields and takes the group mode
 * from U1's stored MODE. The click handlers and U4StateChanged then rewrite MODE, ACTIVE and
 * CONNECTED_DEVICES on those same list entries. slave3SetupBase and slaveId_3 record whether U4
 * has joined, and enabled() and the handlers read them. The handlers index setupList up to
 * position 3, so initConnection has to fill the list first.
 */
using System.Collections.Generic;
using System.Linq;
using SverkerDLL;

namespace SuperSverker.hmi.tools
{
    public class GeneratorSetupVoltageConnection : GeneratorConnectionSetup
    {
        public GeneratorSetupVoltageConnection() : base()
        {

        }       

        /// <summary>
        /// The group is usable only when the leader and both fixed follower ids are set. While U4
        /// has joined (slave3SetupBase set), its id is also required, so a joined U4 without a name
        /// disables the group.
        /// </summary>
        public override bool enabled()
        {
            if (masterId == null || this.slaveId_1 == null || this.slaveId_2 == null || (this.slave3SetupBase != null && this.slaveId_3 == null))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public override bool getVG4Enabled()
        {
            // Index 3 is the U4 entry that initConnection adds last. A null entry yields false
            // before IS_ENABLED is read.
            return setupList.ElementAt(3) != null && setupList.ElementAt(3).IS_ENABLED;
        }

        public override bool getVG4SupplyState()
        {
            return setupList.ElementAt(3).IS_SUPPLY;
        }

        /// <summary>
        /// Reads and writes the AC flag directly on the U4 generator object, so a change stays on
        /// that object rather than on this setup.
        /// </summary>
        public override bool VG4SupplyTypeAC
        {
            get
            {
                return setupList.ElementAt(3).IS_AC;
            }
            set
            {
                setupList.ElementAt(3).IS_AC = value;
            }
        }   

        /// <summary>
        /// Sets every generator that is present to stand-alone operation with no chain count. U4 is
        /// changed only while it has joined, so a U4 in supply mode keeps its own mode and active
        /// state.
        /// </summary>
        public override void normalClick()
        {
            mode = GeneratorModeEnum.NORMAL;
            if (setupList.ElementAt(0) != null)
            {
                setupList.ElementAt(0).MODE = GeneratorModeEnum.NORMAL;
                setupList.ElementAt(0).CONNECTED_DEVICES = 0;
                setupList.ElementAt(0).ACTIVE = true;
            }
            if (setupList.ElementAt(1) != null)
            {
                setupList.ElementAt(1).MODE = GeneratorModeEnum.NORMAL;
                setupList.ElementAt(1).CONNECTED_DEVICES = 0;
                setupList.ElementAt(1).ACTIVE = true;
            }
            if (setupList.ElementAt(2) != null)
            {
                setupList.ElementAt(2).MODE = GeneratorModeEnum.NORMAL;
                setupList.ElementAt(2).CONNECTED_DEVICES = 0;
                setupList.ElementAt(2).ACTIVE = true;
            }
            if (setupList.ElementAt(3) != null && slave3SetupBase != null)
            {
                setupList.ElementAt(3).MODE = GeneratorModeEnum.NORMAL;
                setupList.ElementAt(3).CONNECTED_DEVICES = 0;
                setupList.ElementAt(3).ACTIVE = true;
            }
        }

        /// <summary>
        /// U1 becomes the SERIAL1 head and the others SERIAL2. Every chained unit stores the total
        /// length of the chain: 3, or 4 when U4 has joined.
        /// </summary>
        public override void serialClick()
        {
            mode = GeneratorModeEnum.SERIAL;
            int connectedPhaseCount = 3;
            setupList.ElementAt(0).ACTIVE = true;
            setupList.ElementAt(1).ACTIVE = true;
            setupList.ElementAt(2).ACTIVE = true;
            setupList.ElementAt(0).MODE = GeneratorModeEnum.SERIAL1;
            setupList.ElementAt(1).MODE = GeneratorModeEnum.SERIAL2;
            setupList.ElementAt(2).MODE = GeneratorModeEnum.SERIAL2;

            if (slave3SetupBase != null)
            {
                connectedPhaseCount = 4;
                setupList.ElementAt(3).MODE = GeneratorModeEnum.SERIAL2;
                setupList.ElementAt(3).CONNECTED_DEVICES = (connectedPhaseCount);
                setupList.ElementAt(3).ACTIVE = true;
            }

            // These are assigned after the U4 branch so that all three receive the count as it
            // stands once U4 is included, for example 4 rather than 3.
            setupList.ElementAt(0).CONNECTED_DEVICES = (connectedPhaseCount);
            setupList.ElementAt(1).CONNECTED_DEVICES = (connectedPhaseCount);
            setupList.ElementAt(2).CONNECTED_DEVICES = (connectedPhaseCount);
        }

        /// <summary>
        /// U1 becomes PARALLEL1 and the others PARALLEL2. The chain count is used only in serial
        /// mode, so every member gets 0 here.
        /// </summary>
        public override void parallelClick()
        {
            mode = GeneratorModeEnum.PARALLEL;
            setupList.ElementAt(0).ACTIVE = true;
            setupList.ElementAt(1).ACTIVE = true;
            setupList.ElementAt(2).ACTIVE = true;

            setupList.ElementAt(0).MODE = GeneratorModeEnum.PARALLEL1;
            setupList.ElementAt(1).MODE = GeneratorModeEnum.PARALLEL2;
            setupList.ElementAt(2).MODE = GeneratorModeEnum.PARALLEL2;

            if (slave3SetupBase != null)
            {
                setupList.ElementAt(3).MODE = GeneratorModeEnum.PARALLEL2;
                setupList.ElementAt(3).CONNECTED_DEVICES =( 0);
                setupList.ElementAt(3).ACTIVE = true;
            }
            setupList.ElementAt(0).CONNECTED_DEVICES =( 0);
            setupList.ElementAt(1).CONNECTED_DEVICES =( 0);
            setupList.ElementAt(2).CONNECTED_DEVICES =( 0);
        }

        /// <summary>
        /// true detaches U4 into supply mode. false joins it to the group again, copying U3's mode
        /// and active state when the group is not in NORMAL mode.
        /// </summary>
        public override void U4StateChanged(bool state)
        {
            if (state)//spänningsmatningsläge
            {
                // Clearing slave3SetupBase and slaveId_3 means enabled() no longer needs a U4 id,
                // and the click handlers skip index 3.
                slave3SetupBase = null;
                setupList.ElementAt(3).IS_SUPPLY = true;
                setupList.ElementAt(3).ACTIVE = true;
                setupList.ElementAt(3).MODE = GeneratorModeEnum.NORMAL;
                slaveId_3 = null;

                Utilities.SetHarmonicsDefault(new List<string>() { "U4" }, new List<string>() { "MAIN", "PR_F", "RAMP", "SEQR" }, new List<int>() { 1, 3, 1, 16 });

                // In serial mode the chain shrinks from four units to three, so the remaining
                // members are recounted and the detached U4 gets 0.
                if (mode == GeneratorModeEnum.SERIAL)
                {
                    setupList.ElementAt(0).CONNECTED_DEVICES = 3;
                    setupList.ElementAt(1).CONNECTED_DEVICES = 3;
                    setupList.ElementAt(2).CONNECTED_DEVICES = 3;
                    setupList.ElementAt(3).CONNECTED_DEVICES = 0;
                }
            }
            else
            {
                slave3SetupBase = setupList.ElementAt(3);
                setupList.ElementAt(3).IS_SUPPLY = false;
                slaveId_3 = setupList.ElementAt(3).NAME;

                // In NORMAL mode U4 keeps its own settings. In a grouped mode it takes U3's mode,
                // which is the follower variant such as SERIAL2 or PARALLEL2.
                if (mode != GeneratorModeEnum.NORMAL)
                {
                    setupList.ElementAt(3).MODE = setupList.ElementAt(2).MODE;
                    setupList.ElementAt(3).ACTIVE = setupList.ElementAt(2).ACTIVE;
                    // In serial mode, joining U4 makes the chain four units long, so all four
                    // entries get 4.
                    if (mode == GeneratorModeEnum.SERIAL)
                    {
                        setupList.ElementAt(0).CONNECTED_DEVICES = 4;
                        setupList.ElementAt(1).CONNECTED_DEVICES = 4;
                        setupList.ElementAt(2).CONNECTED_DEVICES = 4;
                        setupList.ElementAt(3).CONNECTED_DEVICES = 4;
                    }
                }
            }
        }


        protected override void initConnection()
        {
            // The list is rebuilt on each call so that indexes 0 to 3 map to U1 to U4. An entry
            // can be null when db.GetGenerator returns null.
            if (setupList.Count > 0)
            {
                setupList.Clear();
            }

            GeneratorBase U1 = db.GetGenerator("U1");
            GeneratorBase U2 = db.GetGenerator("U2");
            GeneratorBase U3 = db.GetGenerator("U3");
            GeneratorBase U4 = db.GetGenerator("U4");

            setupList.Add(U1);
            setupList.Add(U2);
            setupList.Add(U3);
            setupList.Add(U4);

            // All ids and the U4 link are cleared first, so a failed lookup below leaves enabled()
            // returning false.
            this.masterId = null;
            this.slaveId_1 = null;
            this.slaveId_2 = null;
            slaveId_3 = null;
            slave3SetupBase = null;

            // Without all three of U1 to U3 no group can form. Every generator that is present is
            // reset to NORMAL with a count of 0, and the ids stay null.
            if (U1 == null || U2 == null || U3 == null)
            {
                mode = GeneratorModeEnum.NORMAL;
                foreach (GeneratorBase setupe in setupList)
                {
                    if (setupe != null)
                    {
                        setupe.MODE = GeneratorModeEnum.NORMAL;
                        setupe.CONNECTED_DEVICES = 0;
                    }
                }
            }
            else
            {
                masterId = setupList.ElementAt(0).NAME;
                slaveId_1 = setupList.ElementAt(1).NAME;
                slaveId_2 = setupList.ElementAt(2).NAME;

                // The followers' modes come from U1's mode: PARALLEL gives PARALLEL2, SERIAL gives
                // SERIAL2, and any other value is copied unchanged.
                mode = setupList.ElementAt(0).MODE;
                
                if (mode == GeneratorModeEnum.PARALLEL)
                {
                    setupList.ElementAt(1).MODE = GeneratorModeEnum.PARALLEL2;
                    setupList.ElementAt(2).MODE = GeneratorModeEnum.PARALLEL2;
                }
                else if (mode == GeneratorModeEnum.SERIAL)
                {
                    setupList.ElementAt(1).MODE = GeneratorModeEnum.SERIAL2;
                    setupList.ElementAt(2).MODE = GeneratorModeEnum.SERIAL2;
                }
                else
                {
                    setupList.ElementAt(1).MODE = mode;
                    setupList.ElementAt(2).MODE = mode;
                }

                // U4 starts out in NORMAL mode and is linked as a follower only when it is not in
                // supply mode.
                if (setupList.ElementAt(3) != null)
                {
                    setupList.ElementAt(3).MODE = GeneratorModeEnum.NORMAL;
                    if (!setupList.ElementAt(3).IS_SUPPLY)
                    {
                        slave3SetupBase = setupList.ElementAt(3);
                        slaveId_3 = setupList.ElementAt(3).NAME;
                    }
                }
                
                // In a grouped mode the followers take U1's ACTIVE flag. A joined U4 takes U3's
                // mode, while a supply U4 stays in NORMAL mode.
                if (mode != GeneratorModeEnum.NORMAL)
                {
                    setupList.ElementAt(1).ACTIVE = setupList.ElementAt(0).ACTIVE;
                    setupList.ElementAt(2).ACTIVE = setupList.ElementAt(0).ACTIVE;

                    if (setupList.ElementAt(3) != null)
                    {
                        if (!setupList.ElementAt(3).IS_SUPPLY)
                        {
                            setupList.ElementAt(3).MODE = setupList.ElementAt(2).MODE;
                            setupList.ElementAt(3).ACTIVE = setupList.ElementAt(0).ACTIVE;
                        }
                        else
                        {
                            setupList.ElementAt(3).MODE = GeneratorModeEnum.NORMAL;
                        }
                    }
                }

                // For example, with U4 joined and U3 at SERIAL2, U4 becomes SERIAL2 and all four
                // get 4. If a joined U4 holds any other mode it gets 0 and the other three keep 3.
                if (mode == GeneratorModeEnum.SERIAL)
                {
                    int connectedPhaseCount = 3;
                    if (slave3SetupBase != null)
                    {
                        if (setupList.ElementAt(3).MODE == GeneratorModeEnum.SERIAL2)
                        {
                            connectedPhaseCount = 4;
                            setupList.ElementAt(3).CONNECTED_DEVICES = connectedPhaseCount;
                        }
                        else
                        {
                            setupList.ElementAt(3).CONNECTED_DEVICES = 0;
                        }
                    }

                    setupList.ElementAt(0).CONNECTED_DEVICES = connectedPhaseCount;
                    setupList.ElementAt(1).CONNECTED_DEVICES = connectedPhaseCount;
                    setupList.ElementAt(2).CONNECTED_DEVICES = connectedPhaseCount;
                }
                else
                {
                    // Outside serial mode no unit reports a chain, so all counts are set to 0. U4
                    // is checked for null first because it may be missing.
                    setupList.ElementAt(0).CONNECTED_DEVICES = 0;
                    setupList.ElementAt(1).CONNECTED_DEVICES = 0;
                    setupList.ElementAt(2).CONNECTED_DEVICES = 0;
                    if (setupList.ElementAt(3) != null)
                    {
                        setupList.ElementAt(3).CONNECTED_DEVICES = 0;
                    }
                }
            }
        }
    }
}
