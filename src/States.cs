/*
 * Connector life-cycle states, running from Disconnected through Connected to ShuttingDown.
 */
namespace Veldedor.Optimus.Connector
{
    public enum States
    {
        Disconnected, Connecting, Connected, ShuttingDown
    }
}
