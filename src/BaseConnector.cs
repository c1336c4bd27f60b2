/*
 * Defines the abstract base that ties a connector implementation to two connection contexts. The
 * constructor stores both contexts, hands itself to each as its Connector, and creates a logger
 * from the runtime type. Subclasses supply the catalogue, search, action, configuration,
 * connection and event members. The base adds a default single-entity lookup built on GetEntities,
 * a state query that briefly waits for the TPI context to leave Initialized, and helpers for
 * unwrapping exceptions and for filtering and paging search results. ConnectorId is read from
 * OptimusContext on each access.
 */
using Foundation.Logging;

using Veldedor.Optimus.Connector.Models;
using Veldedor.Optimus.Connector.OptimusConnection;
using Veldedor.Optimus.Connector.TpiConnection;
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Veldedor.Optimus.Connector
{
    public abstract class BaseConnector : IConnector, IFromOptimusCom, IToTpi
    {
        /// <summary>
        /// Created in the base constructor from GetType(), so a subclass's log lines come from its
        /// own concrete type.
        /// </summary>
        protected readonly ILogger Logger;

        public abstract List<CategoryDefinition> GetCategoryDefinitions();

        public abstract EntitySearchResult GetEntities(EntitySearchCriteria searchCriteria);

        public abstract List<EntityTypeDefinition> GetEntityTypeDefinitions();

        /// <summary>
        ///     Return all events supported by the connector
        /// </summary>
        public abstract List<EventDefinition> GetEventDefinitions();

        public abstract void Shutdown();

        public abstract ValidationResult ValidateConfiguration(List<Models.Configuration> configuration);

        public abstract void ExecuteAction(string actionId, List<Parameter> parameters);

        /// <summary>
        ///     Return the list of actions that Optimus web could do with the connector     
        /// </summary>
        public abstract List<ActionDefinition> GetActionDefinitions();

        public abstract void Configure(List<ConnectorBridge.Proxy.Model.Configuration> configuration);

        public abstract ConnectionResult TryToConnect();

        public abstract EventResult GetEvents();

        public abstract void AfterSwitchingState(Type oldConnectionState, Type newConnectionState);

        public IOptimusConnectionContext OptimusContext { get; }

        public ITpiConnectionContext TpiContext { get; }

        public string ConnectorId
        {
            get => OptimusContext?.ConnectorInstanceId;
        }

        /// <summary>
        /// Both contexts must be non-null, since their Connector properties are set here. They
        /// receive this before any subclass constructor body has run, so subclass fields are still
        /// unset at that point.
        /// </summary>
        protected BaseConnector(IOptimusConnectionContext optimusContext, ITpiConnectionContext tpiContext)
        {
            TpiContext = tpiContext;
            // OptimusContext has to be assigned before the log line below, because ConnectorId
            // reads through it.
            OptimusContext = optimusContext;

            TpiContext.Connector = this;
            OptimusContext.Connector = this;

            Logger = LoggerFactory.Create(GetType());
            Logger.LogInformation("ConnectorId:" + ConnectorId + "|Initiated");
        }

        /// <summary>
        /// Default lookup searches every entity of the type on one page as large as can be, so
        /// FixEntityResult-style paging in GetEntities does not cut off the match; returns null when
        /// the id is not found or the search yields nothing.
        /// </summary>
        public virtual EntityDetail GetEntity(string entityTypeId, string entityId)
        {
            EntitySearchResult searchResult = GetEntities(new EntitySearchCriteria()
            {
                EntityTypeId = entityTypeId,
                PageSize = int.MaxValue
            });

            // Matches Id by exact, case-sensitive equality and takes the first hit if ids repeat.
            // A null result or a null Entities list yields null.
            var entity = searchResult?.Entities?.FirstOrDefault(x => x.Id == entityId);
            if (entity != null)
            {
                return new EntityDetail()
                {
                    Id = entity.Id,
                    Name = entity.Name
                };
            }
            return null;
        }

        /// <summary>
        /// Returns the TPI context's state at once unless it is Initialized. In that case it waits
        /// in five slices of a fifth of CurrentStateTimeOut each, ending early on an OnSwitchState
        /// signal or a polled change. A setting of 10000 gives up to five waits of 2000.
        /// </summary>
        public State GetCurrentState()
        {
            ManualResetEvent myEvent = null;

            // The handler reads myEvent through ?., so a call arriving after the finally block has
            // cleared it does nothing.
            void SetEvent(object sender, ITpiConnectionState e) => myEvent?.Set();

            State ret = this.TpiContext.GetCurrentState();

            if (ret._State == State.StateEnum.Initialized)
            {
                try
                {
                    myEvent = new ManualResetEvent(false);

                    // The handler is subscribed only after the first read. A switch in between
                    // raises no signal here, but the poll at the end of the first slice still
                    // catches it.
                    this.TpiContext.OnSwitchState += SetEvent;

                    for (int i = 0; i < 5; i++)
                    {
                        // On a signal the state is read again from the context rather than taken
                        // from the event argument.
                        if (myEvent.WaitOne(Connector.Properties.Settings.Default.CurrentStateTimeOut / 5))
                            return this.TpiContext.GetCurrentState();

                        ret = this.TpiContext.GetCurrentState();
                        if (ret._State != State.StateEnum.Initialized)
                            return ret;
                    }

                    // Reached only when every slice ended with the state still Initialized; the
                    // method then returns that Initialized state.
                    this.Logger.LogError("ConnectorId:" + ConnectorId + "|First connection state is unknown. The process to connect to the system is taking longer than expected");
                }
                finally
                {
                    // Runs on every exit, including the early returns, so the handler is detached
                    // and the event disposed each time.
                    this.TpiContext.OnSwitchState -= SetEvent;
                    myEvent?.Dispose();
                    myEvent = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Follows InnerException recursively to the deepest one. For A wrapping B wrapping C it
        /// returns C, and an exception with no inner returns itself.
        /// </summary>
        protected Exception GetInnerException(Exception e)
        {
            if (e.InnerException == null)
                return e;

            return GetInnerException(e.InnerException);
        }

        /// <summary>
        /// Fills missing PageSize (20) and PageNumber (0) directly on the caller's criteria object.
        /// It then filters by name and returns one zero-based page. PageCount counts pages after
        /// filtering, and a PageSize of 0 throws DivideByZeroException.
        /// </summary>
        protected EntitySearchResult FixEntityResult(IEnumerable<Entity> entities, EntitySearchCriteria criteria)
        {
            criteria.PageSize ??= 20;
            criteria.PageNumber ??= 0;
            var entityList = entities.ToList();

            if (!string.IsNullOrEmpty(criteria.Name))
            {
                string name = criteria.Name?.ToUpper();
                // Case-insensitive substring match using the current culture. When a name filter
                // is set, entities with a null Name are dropped.
                entityList = entityList.Where(x => x.Name?.ToUpper().Contains(name) ?? false).ToList();
            }

            return new EntitySearchResult()
            {
                PageCount = (int)Math.Ceiling(entityList.Count / (decimal)criteria.PageSize.Value),
                Entities = entityList.Skip(criteria.PageSize.Value * criteria.PageNumber.Value).Take(criteria.PageSize.Value).ToList()
            };
        }
    }
}
