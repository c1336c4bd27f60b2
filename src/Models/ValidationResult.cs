/*
 * The outcome of checking a configuration. ErrorMessage carries the parse error when IsValid is
 * false.
 */
namespace Veldedor.Optimus.Connector.Models
{
    public class ValidationResult
    {
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
    }
}
