/*
 * One Optimus connection state, offering the context's calls and referring back to its context.
 */
using System;
namespace Veldedor.Optimus.Connector.OptimusConnection
{
    public interface IOptimusConnectionState : IFromOptimusCom, IToOptimusCom, IDisposable
    {
        IOptimusConnectionContext Context { get; }
    }
}
