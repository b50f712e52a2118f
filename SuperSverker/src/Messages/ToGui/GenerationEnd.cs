/*
 * Carries a generation result object to the GUI or model; each Accept hands this message to the
 * visitor's matching overload.
 */
using SuperSverker.hmi;
using SuperSverker.logic;

namespace SuperSverker.Messages.ToGui
{
	public class GenerationEnd : MessageToGui
	{
		public object genResult;
		#region MessageToGui implementation

		public override void Accept(BaseApplicationPanel visitor)
		{
			visitor.GuiMessage(this);
		}

		public override void Accept(SSModel visitor)
		{
			visitor.ModelMessage(this);
		}

		#endregion
	}
}
