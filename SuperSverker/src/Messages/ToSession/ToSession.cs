using SuperSverker.logic.Sessions;

namespace SuperSverker.Messages.ToSession
{
	/* measurement stop time calculation message */
	public class MainOffTimeStopGeneratorStartTime : MessageToSession
	{
		public override void Accept(BaseSession visitor)
		{
			visitor.SessionMessage(this);
		}
	}

	// Abstrakt beräkning till aktuell mätning.
	public class CalcRampTime : MessageToSession
	{
        /// <summary>
        /// Input value handed to the session for its ramp time calculation.
        /// </summary>
        public double Data {get;set;}
		public override void Accept(BaseSession visitor)
		{
			visitor.SessionMessage(this);
		}
	}
}
