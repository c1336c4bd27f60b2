/*
 * Static shortcuts that build a config object of type T from a settings list or from a JSON
 * settings array. Both delegate to the shared ConfigurationBuilder instance, so its per-type cache
 * and default values apply.
 */
using Newtonsoft.Json;
using Shared.Models.Connector;
using System.Collections.Generic;

namespace Veldedor.Optimus.Connector.ConfigurationConverter
{
    public static class ConfigFactory
    {
        public static T Create<T>(IList<Setting> settings) where T : class, new()
        {
            return ConfigurationBuilder.Instance.ParseConfiguration<T>(settings);
        }

        public static T Create<T>(string json) where T : class, new()
        {
            return ConfigurationBuilder.Instance.ParseConfiguration<T>(json);
        }
    }
}
