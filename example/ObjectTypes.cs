/*
 * Declares File as the only entity type. The API tests show CreateFile as its add action and
 * FileDeleted as its delete event.
 */
using Veldedor.Optimus.Connector.ReflectionConnector;

namespace Veldedor.Optimus.Connector.Example
{
    public enum ObjectTypes
    {
        [EntityType(nameof(FolderConnector.DeleteFile), null, nameof(FolderConnector.CreateFile),
            null, nameof(FolderConnector.FileDeleted), nameof(FolderConnector.FileCreated))]
        File
    }
}
