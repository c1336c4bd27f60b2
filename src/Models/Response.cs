using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.Models
{
    /// <summary>
    /// Error body of the controllers: the message in Tag.
    /// </summary>
    public class Response
    {
        public string Tag { get; set; }
        public List<string> Data { get; set; }
    }
}
