/*
 * Messages dispatch themselves to a panel visitor; model visits default to nothing.
 */
using SuperSverker.hmi;

namespace SuperSverker.Messages
{
    public abstract class MessageToGui
    {
        public abstract void Accept(BaseApplicationPanel visitor);
        public virtual void Accept(logic.SSModel visitor)
        { }
    }
}
