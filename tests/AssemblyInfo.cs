using Xunit;

// The connector's host, its certificate and ConnectorModule's settings are shared by the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
