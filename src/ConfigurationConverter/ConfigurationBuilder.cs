/*
 * Converts annotated config classes into arrays of settings and back. One shared instance caches a
 * TypeConfiguration per type, building it on first use or on demand with force. The generate
 * methods ask each property handle to produce a Setting from an instance, or from null when none
 * is given, and return either the array or its JSON. The parse methods create a fresh object,
 * apply the default values, and then apply each incoming setting whose key matches a handle tag.
 */
using Veldedor.Optimus.ConnectorBridge.Proxy.Model;
using Newtonsoft.Json;
using Shared.Models.Connector;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    public class ConfigurationBuilder
    {
        /// <summary>
        /// The private constructor plus this static property make the cache process-wide, so every
        /// caller shares _typesConfig.
        /// </summary>
        public static ConfigurationBuilder Instance { get; } = new ConfigurationBuilder();
        /// <summary>
        /// Keyed by the exact Type, so a subclass and its base class each get a separate entry.
        /// </summary>
        private readonly Dictionary<Type, TypeConfiguration> _typesConfig;
        private readonly object _lock = new object();

        private ConfigurationBuilder()
        {
            _typesConfig = new Dictionary<Type, TypeConfiguration>(100);
        }

        public string GenerateConfiguration<T>(bool force = false) where T : class, new()
        {
            return GenerateConfiguration<T>(null, force);
        }

        public string GenerateConfiguration<T>(T item, bool force = false) where T : class
        {
            return GenerateConfiguration(typeof(T), item, force);
        }

        /// <summary>
        /// Passes default(T), which is null for a class, so the handles generate settings without
        /// reading an instance.
        /// </summary>
        public Setting[] GenerateConfigurationArray<T>(bool force = false) where T : class, new()
        {
            return GenerateConfigurationArray<T>(default(T), force);
        }

        public Setting[] GenerateConfigurationArray<T>(T item, bool force = false) where T : class
        {
            return GenerateConfigurationArray(typeof(T), item, force);
        }

        public Setting[] GenerateConfigurationArray(Type type, object item, bool force = false)
        {
            TypeConfiguration typeConfiguration;
            // Only the lookup and replacement run under the lock; setting generation below reads
            // the chosen TypeConfiguration outside it. With force true, a fresh TypeConfiguration
            // replaces the cached one, and later callers see the new entry.
            lock (_lock)
            {
                if (force || !_typesConfig.TryGetValue(type, out typeConfiguration))
                {
                    typeConfiguration = new TypeConfiguration(type);
                    _typesConfig[type] = typeConfiguration;
                }
            }

            return typeConfiguration.PropertyHandles.Select(ph => ph.GenerateConfig(item)).ToArray();
        }

        public string GenerateConfiguration(Type type, object item, bool force = false)
        {
            TypeConfiguration typeConfiguration;
            lock (_lock)
            {
                if (force || !_typesConfig.TryGetValue(type, out typeConfiguration))
                {
                    typeConfiguration = new TypeConfiguration(type);
                    _typesConfig[type] = typeConfiguration;
                }
            }

            var option = typeConfiguration.PropertyHandles.Select(ph => ph.GenerateConfig(item)).ToArray();

            // The same settings array as GenerateConfigurationArray, serialized with Newtonsoft's
            // default settings.
            return JsonConvert.SerializeObject(option);
        }

        public T ParseConfiguration<T>(IList<Setting> settings) where T : class, new()
        {
            var typeConfiguration = UpdateConfigTypes(typeof(T));
            // Order matters: defaults are set first and incoming settings after, so a setting
            // overrides a default for the same tag, and tags absent from the list keep their
            // default or whatever new T() gave.
            var payload = new T();
            SetDefaultValue<T>(typeConfiguration, payload);

            foreach (var setting in settings)
            {
                // Tags with no matching handle are skipped. Settings are applied in list order, so
                // for a duplicated tag the last one is set last.
                if (typeConfiguration.PropertyHandlesByTag.TryGetValue(setting.Tag, out var pH))
                    pH.Set(payload, setting.Value);
            }

            return payload;
        }

        public T ParseConfiguration<T>(IList<Veldedor.Optimus.ConnectorBridge.Proxy.Model.Configuration> settings) where T : class, new()
        {
            // Same flow as the Setting overload, but matched on Configuration.Key instead of
            // Setting.Tag.
            var typeConfiguration = UpdateConfigTypes(typeof(T));
            var payload = new T();
            SetDefaultValue<T>(typeConfiguration, payload);

            foreach (var configuration in settings)
            {
                if (typeConfiguration.PropertyHandlesByTag.TryGetValue(configuration.Key, out var pH))
                    pH.Set(payload, configuration.Value);
            }

            return payload;
        }

        public T ParseConfiguration<T>(IList<Models.Configuration> settings) where T : class, new()
        {
            // Same flow again, for the connector's own Models.Configuration key/value type.
            var typeConfiguration = UpdateConfigTypes(typeof(T));
            var payload = new T();
            SetDefaultValue<T>(typeConfiguration, payload);

            foreach (var configuration in settings)
            {
                if (typeConfiguration.PropertyHandlesByTag.TryGetValue(configuration.Key, out var pH))
                    pH.Set(payload, configuration.Value);
            }

            return payload;
        }

        /// <summary>
        /// Public form of the cached lookup used by the parse methods; force rebuilds the entry
        /// even when one exists.
        /// </summary>
        public TypeConfiguration UpdateConfigTypes(Type type, bool force = false)
        {
            TypeConfiguration typeConfiguration;
            lock (_lock)
            {
                if (force || !_typesConfig.TryGetValue(type, out typeConfiguration))
                {
                    typeConfiguration = new TypeConfiguration(type);
                    _typesConfig[type] = typeConfiguration;
                }
            }

            return typeConfiguration;
        }

        /// <summary>
        /// Sets every non-null, non-empty Default through the handle's own Set, so default text is
        /// converted the same way as incoming values. For example, a Default of "5000" on
        /// ConnectionInterval is applied before any setting arrives.
        /// </summary>
        public static void SetDefaultValue<T>(TypeConfiguration typeConfiguration, T payload) where T : class, new()
        {
            foreach (var propertyHandle in typeConfiguration.PropertyHandlesByTag.Values.Where(x => !string.IsNullOrEmpty(x.Default)))
            {
                if (typeConfiguration.PropertyHandlesByTag.TryGetValue(propertyHandle.Tag, out var pH))
                    pH.Set(payload, propertyHandle.Default);
            }
        }

        /// <summary>
        /// Expects a JSON array of Setting objects, the same shape GenerateConfiguration produces,
        /// and parses it like a settings list.
        /// </summary>
        public T ParseConfiguration<T>(string json) where T : class, new()
        {
            return ParseConfiguration<T>(JsonConvert.DeserializeObject<Setting[]>(json));
        }
    }
}
