// Stand-in for Topshelf, which no registry serves: how the service is built, started and stopped.
using System;

namespace Topshelf
{
    public class ServiceConfigurator<T> where T : class
    {
        private Func<string, T> _factory;
        private Action<T> _started;
        private Action<T> _stopped;

        public void ConstructUsing(Func<string, T> factory) => _factory = factory;

        public void WhenStarted(Action<T> started) => _started = started;

        public void WhenStopped(Action<T> stopped) => _stopped = stopped;

        /// <summary>
        /// Builds and starts the service; the action returned stops it.
        /// </summary>
        public Action Start(string serviceName)
        {
            var service = _factory(serviceName);
            _started?.Invoke(service);
            return () => _stopped?.Invoke(service);
        }
    }
}
