/*
 * Connects a folder to the platform. Configure parses the settings and starts the third-party
 * side. TryToConnect checks the folder and takes a first snapshot of its file names. Each
 * GetEvents compares a new snapshot with the last one and posts created and deleted files.
 * Configure must run first, because every other method reads _config, which is null until then.
 * Actions and events are plain attributed methods, and the static inspector turns them and
 * ObjectTypes into the definitions the platform asks for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Veldedor.Optimus.Connector.ConfigurationConverter;
using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.Connector.OptimusConnection;
using Veldedor.Optimus.Connector.ReflectionConnector;
using Veldedor.Optimus.Connector.TpiConnection;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

namespace Veldedor.Optimus.Connector.Example
{
    /// <summary>
    /// Connects one folder: its files are the entities, and files created or deleted between two
    /// polls are posted as events.
    /// </summary>
    public class FolderConnector : BaseConnector
    {
        /// <summary>
        /// Built once for the type from FolderConnector's attributes and ObjectTypes. The four
        /// definition methods at the end all read from it.
        /// </summary>
        private static readonly ConnectorInspector Inspector = new ConnectorInspector(typeof(FolderConnector), typeof(ObjectTypes));

        private FolderConnectorConfig _config;
        /// <summary>
        /// The sorted file names seen at the last connect or poll. It starts empty, so a GetEvents
        /// with no TryToConnect before it would report every existing file as created.
        /// </summary>
        private List<string> _files = new List<string>();

        public FolderConnector(IOptimusConnectionContext optimusContext, ITpiConnectionContext tpiContext) : base(optimusContext, tpiContext)
        {
        }

        public override void Configure(List<ConnectorBridge.Proxy.Model.Configuration> configuration)
        {
            // Parsing errors propagate from here. ValidateConfiguration catches them instead.
            _config = ConfigurationBuilder.Instance.ParseConfiguration<FolderConnectorConfig>(configuration);
            // The third-party side retries at ConnectionInterval, which the settings give in
            // milliseconds.
            TpiContext.Start(TimeSpan.FromMilliseconds(_config.ConnectionInterval));
        }

        public override ValidationResult ValidateConfiguration(List<Models.Configuration> configuration)
        {
            try
            {
                // The parsed result is discarded, because only whether parsing throws matters.
                // Only these two exception types become an invalid result, and any other
                // propagates.
                ConfigurationBuilder.Instance.ParseConfiguration<FolderConnectorConfig>(configuration);
                return new ValidationResult { IsValid = true };
            }
            catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException)
            {
                return new ValidationResult { IsValid = false, ErrorMessage = e.Message };
            }
        }

        public override ConnectionResult TryToConnect()
        {
            // A missing folder reports disconnected and asks for another attempt after
            // ConnectionInterval. A present folder is snapshotted so the first poll reports only
            // changes made since now.
            if (!Directory.Exists(_config.Folder))
                return ConnectionResult.IsDisconnected("The connector is not ready: the folder " + _config.Folder + " does not exist", _config.ConnectionInterval);

            _files = ListFiles();
            return ConnectionResult.IsConnected(_config.PollingInterval);
        }

        public override EventResult GetEvents()
        {
            // If the folder vanished between polls, the connector reports the loss and asks to
            // reconnect. _files is left as it is, and the next successful TryToConnect replaces
            // it.
            if (!Directory.Exists(_config.Folder))
            {
                return new EventResult
                {
                    Connected = false,
                    Reconnect = true,
                    ReconnectionIntervalMilliseconds = _config.ConnectionInterval,
                    ErrorMessage = "The connector is not ready: the folder " + _config.Folder + " is gone"
                };
            }

            var files = ListFiles();
            // Two set differences by name. Names present now but not before become FileCreated,
            // and names no longer present become FileDeleted, with creations listed first.
            // Example: a previous list of [a, b] and a current list of [b, c] give FileCreated c,
            // then FileDeleted a.
            var events = files.Except(_files).Select(FileCreated)
                .Concat(_files.Except(files).Select(FileDeleted))
                .ToList();
            // The snapshot is replaced only after the events are built, so the next poll compares
            // against this listing.
            _files = files;

            return new EventResult { Connected = true, Events = events };
        }

        public override EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria)
        {
            // Lists the folder on every call, with the id and name both set to the file name.
            // FixEntityResult then applies the criteria; ConnectorApiTests shows a
            // case-insensitive name match and zero-based pages.
            return FixEntityResult(ListFiles().Select(f => new Entity { Id = f, Name = f }), searchCriteria);
        }

        public override void ExecuteAction(string actionId, List<Parameter> parameters)
        {
            // The file name is the value of the parameter with id "name". Null parameters or a
            // missing entry give a null name, which is passed on unchanged.
            var name = parameters?.FirstOrDefault(p => p.Id == "name")?.Value;
            switch (actionId)
            {
                // Action ids are the method names, the same ids the inspector publishes for these
                // methods.
                case nameof(CreateFile):
                    CreateFile(name);
                    break;
                case nameof(DeleteFile):
                    DeleteFile(name);
                    break;
                default:
                    // The API tests show this message reaching the platform as the tag of a 500
                    // answer.
                    throw new ArgumentException("Unknown action " + actionId);
            }
        }

        [Action(typeof(FilesCategory))]
        public void CreateFile([ParamRequired] string name)
        {
            // Writes an empty file, replacing any existing content.
            File.WriteAllText(Path.Combine(_config.Folder, name), string.Empty);
        }

        /// <summary>
        /// The true argument of LinkToObjectType makes the inspector mark the parameter as primary
        /// and link it to the File type.
        /// </summary>
        [Action(typeof(FilesCategory))]
        public void DeleteFile([ParamRequired] [LinkToObjectType(nameof(ObjectTypes.File), true)] string name)
        {
            // File.Delete does not throw when the file is already gone.
            File.Delete(Path.Combine(_config.Folder, name));
        }

        [Event(typeof(FilesCategory))]
        public EventInstance FileCreated(string name)
        {
            // Event methods only build the instance. The id is the method name, and the single
            // parameter is keyed "name", matching the published parameter.
            return new EventInstance { EventDefinitionId = nameof(FileCreated), Parameters = new Dictionary<string, string> { ["name"] = name } };
        }

        [Event(typeof(FilesCategory))]
        public EventInstance FileDeleted([LinkToObjectType(nameof(ObjectTypes.File), true)] string name)
        {
            return new EventInstance { EventDefinitionId = nameof(FileDeleted), Parameters = new Dictionary<string, string> { ["name"] = name } };
        }

        /// <summary>
        /// Each call copies the inspector's definitions into a new list.
        /// </summary>
        public override List<ActionDefinition> GetActionDefinitions() => Inspector.GetActions().ToList();

        public override List<CategoryDefinition> GetCategoryDefinitions() => Inspector.GetCategoryDefinitions().ToList();

        public override List<EntityTypeDefinition> GetEntityTypeDefinitions() => Inspector.GetEntityTypeDefinitions().ToList();

        public override List<EventDefinition> GetEventDefinitions() => Inspector.GetEvents().ToList();

        public override void Shutdown()
        {
            // Only the third-party side is switched. The process tests show the platform then
            // receives Disconnected, and entity search answers 503.
            TpiContext.SwitchState(new TpiDisconnectedState(TpiContext));
        }

        /// <summary>
        /// The connector takes no action on state changes.
        /// </summary>
        public override void AfterSwitchingState(Type oldConnectionState, Type newConnectionState)
        {
        }

        private List<string> ListFiles()
        {
            // Directory.GetFiles lists only the top level, and only names are kept, without paths.
            // The sort fixes the order that events and entity pages follow.
            return Directory.GetFiles(_config.Folder).Select(Path.GetFileName).OrderBy(f => f).ToList();
        }
    }
}
