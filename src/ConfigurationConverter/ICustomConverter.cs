/*
 * Contract for turning a configuration value into text and back.
 */
namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    public interface ICustomConverter
    {
        bool TryToConvert(string text, out object value);
        string ToString(object value);
    }
}
