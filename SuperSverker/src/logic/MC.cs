/*
 * Holds one static, settable session reference that any code can read or replace.
 */
using Languages;
using SuperSverker.logic.Sessions;
using SuperSverker.Messages.ToSession;

namespace SuperSverker.logic
{
    public class MC    {
        public static Sessions.BaseSession Session { get; set; }
    }
}
