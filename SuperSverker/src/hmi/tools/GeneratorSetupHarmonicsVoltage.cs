/*
 * A voltage generator's harmonics setup whose setHarmonicsEqual rebuilds harmonicsEqualList with
 * the current harmonics values. Each of the other voltage generators U1 to U4 that
 * isACListGenerators marks as AC gets an entry. A generator missing from that dictionary is
 * skipped, and so is U4 when its GENERATOR_SETUP reports isSupply. When readHarmonicsValues
 * returns nothing, the list is left as it was.
 */
using SverkerDLL;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SuperSverker.hmi.tools
{
    public class GeneratorSetupHarmonicsVoltage : GeneratorSetupHarmonics
    {
        public GeneratorSetupHarmonicsVoltage(string nameId, Dictionary<String, List<String>> harmonicsSetup, Boolean deviceIsInRunningState, Dictionary<string, bool> isAcListGenerators) : base(nameId, harmonicsSetup, deviceIsInRunningState, isAcListGenerators)
        {
        }

        protected override void setHarmonicsEqual()
        {
            // For example, with nameId U2, U1 and U4 marked AC, U3 marked not AC, and U4 not a
            // supply, the list ends with entries for U1 and U4.
            List<String> harmonicsValues = readHarmonicsValues();
            if (harmonicsValues.Count() > 0)
            {
                if (harmonicsEqualList.Count() > 0)
                {
                    // Cleared first so that each call starts from an empty list and keeps no entry
                    // from an earlier call.
                    harmonicsEqualList.Clear();
                }

                // Skipping the generator's own name keeps its values from being copied to itself.
                if (nameId != "U1")
                {
                    bool targetIsAc = false;
                    bool tryDictOK = false;
                    try
                    {
                        // TryGetValue leaves targetIsAc false when the key is missing, and the
                        // catch turns any exception from the lookup into a skip.
                        tryDictOK = isACListGenerators.TryGetValue("U1", out targetIsAc);
                    }
                    catch
                    {
                        tryDictOK = false;
                    }

                    if (tryDictOK)
                    {
                        if (targetIsAc)
                        {
                            // Every matching name receives the same harmonicsValues list object,
                            // not a copy.
                            harmonicsEqualList.Add("U1", harmonicsValues);
                        }
                    }
                }

                // U2 and U3 go through the same steps as U1.
                if (nameId != "U2")
                {
                    bool targetIsAc = false;
                    bool tryDictOK = false;
                    try
                    {
                        tryDictOK = isACListGenerators.TryGetValue("U2", out targetIsAc);
                    }
                    catch
                    {
                        tryDictOK = false;
                    }

                    if (tryDictOK)
                    {
                        if (targetIsAc)
                        {
                            harmonicsEqualList.Add("U2", harmonicsValues);
                        }
                    }
                }

                if (nameId != "U3")
                {
                    bool targetIsAc = false;
                    bool tryDictOK = false;
                    try
                    {
                        tryDictOK = isACListGenerators.TryGetValue("U3", out targetIsAc);
                    }
                    catch
                    {
                        tryDictOK = false;
                    }

                    if (tryDictOK)
                    {
                        if (targetIsAc)
                        {
                            harmonicsEqualList.Add("U3", harmonicsValues);
                        }
                    }
                }

                if (nameId != "U4")
                {
                    // Only U4 is checked against its setup first: after Reg2val("U4"), a setup
                    // whose isSupply is true leaves U4 out, whatever the dictionary says.
                    GENERATOR_SETUP gen = new GENERATOR_SETUP();
                    gen.Reg2val("U4");
                    if (gen.isSupply == false)
                    {
                        bool targetIsAc = false;
                        bool tryDictOK = false;
                        try
                        {
                            tryDictOK = isACListGenerators.TryGetValue("U4", out targetIsAc);
                        }
                        catch
                        {
                            tryDictOK = false;
                        }

                        if (tryDictOK)
                        {
                            if (targetIsAc)
                            {
                                harmonicsEqualList.Add("U4", harmonicsValues);
                            }
                        }
                    }
                }
            }
        }
    }
}
