/*
 * Message to the GUI carrying a list of CT measurements and a live-data flag; Accept hands itself
 * to the panel's GuiMessage.
 */
using System.Collections.Generic;
using SuperSverker.hmi.tools;

namespace SuperSverker.Messages.ToGui
{
    public class MeasurementData : MessageToGui
    {
        public List<CTMeasurement> Data { get; set; }
        public bool LiveData { get; set; }

        public override void Accept(SuperSverker.hmi.BaseApplicationPanel visitor)
        {
            visitor.GuiMessage(this);
        }
    }
}
