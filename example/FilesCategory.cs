/*
 * Defines the one category, with id and name both Files, that the folder connector's actions and
 * events belong to.
 */
using Veldedor.Optimus.Connector.Models;

namespace Veldedor.Optimus.Connector.Example
{
    public class FilesCategory : CategoryDefinition
    {
        public FilesCategory()
        {
            Id = "Files";
            Name = "Files";
        }
    }
}
