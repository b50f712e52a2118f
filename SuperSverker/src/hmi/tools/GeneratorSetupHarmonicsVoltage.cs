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
            List<String> harmonicsValues = readHarmonicsValues();
            if (harmonicsValues.Count() > 0)
            {
                if (harmonicsEqualList.Count() > 0)
                {
                    harmonicsEqualList.Clear();
                }

                if (nameId != "U1")
                {
                    bool setGEN3 = false;
                    bool retGEN3Limit = false;
                    try
                    {
                        retGEN3Limit = isACListGenerators.TryGetValue("U1", out setGEN3);
                    }
                    catch
                    {
                        retGEN3Limit = false;
                    }

                    if (retGEN3Limit)
                    {
                        if (setGEN3)
                        {
                            harmonicsEqualList.Add("U1", harmonicsValues);
                        }
                    }
                }

                if (nameId != "U2")
                {
                    bool setGEN4 = false;
                    bool retGEN4Limit = false;
                    try
                    {
                        retGEN4Limit = isACListGenerators.TryGetValue("U2", out setGEN4);
                    }
                    catch
                    {
                        retGEN4Limit = false;
                    }

                    if (retGEN4Limit)
                    {
                        if (setGEN4)
                        {
                            harmonicsEqualList.Add("U2", harmonicsValues);
                        }
                    }
                }

                if (nameId != "U3")
                {
                    bool setGEN5 = false;
                    bool retGEN5Limit = false;
                    try
                    {
                        retGEN5Limit = isACListGenerators.TryGetValue("U3", out setGEN5);
                    }
                    catch
                    {
                        retGEN5Limit = false;
                    }

                    if (retGEN5Limit)
                    {
                        if (setGEN5)
                        {
                            harmonicsEqualList.Add("U3", harmonicsValues);
                        }
                    }
                }

                if (nameId != "U4")
                {
                    GENERATOR_SETUP gen = new GENERATOR_SETUP();
                    gen.Reg2val("U4");
                    if (gen.isSupply == false)
                    {
                        bool setGEN6 = false;
                        bool retGEN6Limit = false;
                        try
                        {
                            retGEN6Limit = isACListGenerators.TryGetValue("U4", out setGEN6);
                        }
                        catch
                        {
                            retGEN6Limit = false;
                        }

                        if (retGEN6Limit)
                        {
                            if (setGEN6)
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
