/*
 * Harmonics setup for the current generators I1, I2 and I3. setHarmonicsEqual reads this
 * generator's harmonics values and rebuilds harmonicsEqualList so that it maps each other current
 * channel marked AC in isACListGenerators to those values. The generator's own nameId is skipped,
 * and channels missing from the dictionary or marked non-AC are left out. For example, with nameId
 * I2, I1 marked AC and I3 marked non-AC, the rebuilt list holds only I1.
 */
using System.Collections.Generic;
using System.Linq;

namespace SuperSverker.hmi.tools
{
    public class GeneratorSetupHarmonicsCurrent : GeneratorSetupHarmonics
    {
        public GeneratorSetupHarmonicsCurrent(string nameId, Dictionary<string, List<string>> harmonicsSetup, bool deviceIsInRunningState, Dictionary<string, bool> isAcListGenerators) : base(nameId, harmonicsSetup, deviceIsInRunningState, isAcListGenerators) { }
        protected override void setHarmonicsEqual()
        {
            List<string> harmonicsValues = readHarmonicsValues();
            // When no values are read, the method returns without clearing, so entries from an
            // earlier call stay in harmonicsEqualList.
            if (harmonicsValues.Count() > 0)
            {
                if (harmonicsEqualList.Count() > 0)
                {
                    // Clearing first keeps targets from an earlier call out of the rebuilt list.
                    harmonicsEqualList.Clear();
                }
                if (nameId != "I1")
                {
                    bool targetIsAc = false;
                    bool tryDictOK = false;
                    // Any exception from the lookup is handled like a missing entry, so that
                    // channel is not added.
                    try
                    {
                        tryDictOK = isACListGenerators.TryGetValue("I1", out targetIsAc);
                    }
                    catch
                    {
                        tryDictOK = false;
                    }
                    if (tryDictOK)
                    {
                        if (targetIsAc)
                        {
                            // Every target added in one call is given the same harmonicsValues
                            // list instance.
                            harmonicsEqualList.Add("I1", harmonicsValues);
                        }
                    }
                }
                if (nameId != "I2")
                {
                    bool targetIsAc = false;
                    bool tryDictOK = false;
                    try
                    {
                        tryDictOK = isACListGenerators.TryGetValue("I2", out targetIsAc);
                    }
                    catch
                    {
                        tryDictOK = false;
                    }
                    if (tryDictOK)
                    {
                        if (targetIsAc)
                        {
                            harmonicsEqualList.Add("I2", harmonicsValues);
                        }
                    }
                }
                if (nameId != "I3")
                {
                    bool targetIsAc = false;
                    bool tryDictOK = false;
                    try
                    {
                        tryDictOK = isACListGenerators.TryGetValue("I3", out targetIsAc);
                    }
                    catch
                    {
                        tryDictOK = false;
                    }
                    if (tryDictOK)
                    {
                        if (targetIsAc)
                        {
                            harmonicsEqualList.Add("I3", harmonicsValues);
                        }
                    }
                }
            }
        }
    }
}
