/*
 * Defines disposable BI configuration logic that is initialized with a BiConfigNew form, exposes a
 * BiSetupWrapper and can be told to update.
 */
using System;
using SuperSverker.logic;
using SuperSverker.Messages;

namespace SuperSverker.hmi.tools
{
    public interface IBiConfigLogic : IDisposable
    {
        BiSetupWrapper BiSetupWrapper { get; }
        void Initialize(BiConfigNew biForm);
        bool WorkWithRegistry { get; }
        void Update();
    }
}
