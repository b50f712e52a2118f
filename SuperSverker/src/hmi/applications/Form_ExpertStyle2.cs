/*
 * An enumeration with four values: Fault, Sequence, Pulse and Distance.
 */
using System.Windows.Forms;

using SuperSverker.logic;
using SuperSverker.logic.Sessions;

namespace SuperSverker.hmi.applications
{
    public enum Form_ExpertStyle2 { Fault, Sequence, Pulse, Distance }
}
