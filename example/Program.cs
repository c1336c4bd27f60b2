/*
 * Starts the folder connector through the shared InternalMain, passing its names, its description
 * and the command-line arguments, which the process tests give as -url and -connectorId.
 */
namespace Veldedor.Optimus.Connector.Example
{
    public static class Program
    {
        /// <summary>
        /// Options: -url:{platform address} -connectorId:{instance id}.
        /// </summary>
        public static void Main(string[] args)
        {
            Connector.Program.InternalMain("FolderConnector", "Folder Connector",
                "Connects a folder to the Optimus platform: its files are the entities", "FolderConnector", args);
        }
    }
}
