/*
 * Maps an application code to a new session of the matching type, passing the code and viewer
 * string to its constructor.
 */
using System;

namespace SuperSverker.logic.Sessions
{
    public class ApplicationFactory
    {
        public static ISession CreateTestSession(string applicationName, string generatorviewer, IModel model)
        {
            // Codes must match exactly and case-sensitively, so any other code returns null and
            // callers must check the result; a null name throws here.
            if (applicationName.Equals("MAIN")) return new SessionMain(applicationName, generatorviewer);

            else if (applicationName.Equals("PR_F")) return new SessionPrefaultFault(applicationName, generatorviewer);

            else if (applicationName.Equals("RAMP")) return new SessionRamping(applicationName, generatorviewer);

            else if (applicationName.Equals("CT_M")) return new SessionCTMagnetization(applicationName, generatorviewer);

            else if (applicationName.Equals("SEQR")) return new SessionSequencer(applicationName, generatorviewer);

            return null;
        }
    }

}
