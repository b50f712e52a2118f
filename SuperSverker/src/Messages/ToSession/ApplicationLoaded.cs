/*
 * Carries an application name and a generator viewer string. The session-side Accept does nothing
 * with it, while the model-side Accept hands the message to the visitor's ModelMessage.
 */
namespace SuperSverker.Messages.ToSession
{
    public class ApplicationLoaded : MessageToSession
    {
        public string ApplicationName { get; private set; }
        public string GeneratorViewer { get; private set; }
        public ApplicationLoaded(string applicationName, string generatorViewer)
        {
            this.ApplicationName = applicationName;
            this.GeneratorViewer = generatorViewer;
        }



        public override void Accept(logic.Sessions.BaseSession visitor)
        {
            
        }

        public override void Accept(logic.SSModel visitor)
        {
            visitor.ModelMessage(this);
        }
    }
}
