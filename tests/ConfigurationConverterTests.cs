/*
 * Tests ConfigurationBuilder and ConfigFactory on a sample settings type. The tests generate the
 * setting list from attributes, parse settings back into an object, regenerate them from that
 * object, and check the errors raised for bad values. SampleConfig adds seven properties to the
 * base's two intervals, covering a required default, a range, an enum, a key-value selector, a
 * custom converter, an IP address and a URI. The culture test changes the thread's culture and
 * restores it in finally, so later tests on that thread are unaffected.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Shared.Models.Connector;
using Veldedor.Optimus.Connector.ConfigurationConverter;
using Xunit;

namespace Veldedor.Optimus.Connector.Tests
{
    public class ConfigurationConverterTests
    {
        /// <summary>
        /// Splits on semicolons when parsing and joins with them when writing, so "a;b" becomes [a,
        /// b] and comes back as "a;b". A null text gives a null value and false.
        /// </summary>
        public class HostListConverter : ICustomConverter
        {
            public bool TryToConvert(string text, out object value)
            {
                value = text?.Split(';').ToList();
                return text != null;
            }

            /// <summary>
            /// Expects the List&lt;string&gt; that TryToConvert produced.
            /// </summary>
            public string ToString(object value) => string.Join(";", (List<string>)value);
        }

        public class SampleConfig : DefaultPollingConnectorConfig
        {
            /// <summary>
            /// Name is absent from the parsed settings below, yet comes out as "unit", so the
            /// default fills missing settings.
            /// </summary>
            [Required]
            [Configuration("Name", order: 1, defaultValue: "unit")]
            public string Name { get; set; }

            /// <summary>
            /// Becomes the validate text "between:0.5,1.5", and makes the value 2 fail parsing.
            /// </summary>
            [Between(0.5, 1.5)]
            [Configuration("Ratio", order: 2, defaultValue: 1)]
            public double Ratio { get; set; }

            [Configuration("Protocol", order: 3)]
            public ProtocolType Protocol { get; set; }

            /// <summary>
            /// The options are the keys returned by the static Sites method. A value not among them
            /// throws ArgumentOutOfRangeException.
            /// </summary>
            [KeyValuePairSelector(typeof(SampleConfig), nameof(Sites))]
            [Configuration("Site", TagType.Select, 4)]
            public string Site { get; set; }

            [CustomConverter(typeof(HostListConverter))]
            [Configuration("Hosts", order: 5)]
            public List<string> Hosts { get; set; }

            [Configuration("Address", order: 6)]
            public IPAddress Address { get; set; }

            [Configuration("Service", order: 7)]
            public Uri Service { get; set; }

            public static IEnumerable<KeyValuePair<string, string>> Sites() => new Dictionary<string, string> { ["north"] = "North site", ["south"] = "South site" };
        }

        /// <summary>
        /// Turns tag-value pairs into the Setting array that ConfigFactory and ParseConfiguration
        /// take.
        /// </summary>
        private static Setting[] Settings(params (string Tag, string Value)[] values) => values.Select(v => new Setting { Tag = v.Tag, Value = v.Value }).ToArray();

        [Fact]
        public void SettingsAreGeneratedFromTheTypeAndParsedBack()
        {
            var settings = ConfigurationBuilder.Instance.GenerateConfigurationArray<SampleConfig>();
            // The base's two interval settings come first, then the order numbers 1 to 7.
            Assert.Equal(new[] { "Connection interval (ms)", "Polling interval (ms)", "Name", "Ratio", "Protocol", "Site", "Hosts", "Address", "Service" }, settings.Select(s => s.Tag));
            var interval = settings[0];
            Assert.Equal("5000", interval.Value);
            // The interval's rule spans the whole uint range, matching its type.
            Assert.Equal("required|between:0,4294967295", interval.Validate);
            var site = settings.Single(s => s.Tag == "Site");
            Assert.Equal("select", site.Type);
            Assert.Equal(new[] { "north", "south" }, site.Options.Select(o => o.Key));
            // GenerateConfiguration is the JSON of the same array.
            Assert.Equal(JsonConvert.SerializeObject(settings), ConfigurationBuilder.Instance.GenerateConfiguration<SampleConfig>());

            // The "Unknown" tag is ignored, and settings left out keep their defaults
            // (ConnectionInterval 5000, Name "unit").
            var config = ConfigurationBuilder.Instance.ParseConfiguration<SampleConfig>(Settings(
                ("Polling interval (ms)", "250"), ("Ratio", "0.75"), ("Protocol", "Udp"), ("Site", "south"), ("Hosts", "a;b"), ("Address", "localhost"), ("Service", "https://my-host.example.com/api"), ("Unknown", "x")));
            Assert.Equal(5000u, config.ConnectionInterval);
            Assert.Equal(250u, config.PollingInterval);
            Assert.Equal("unit", config.Name);
            Assert.Equal(0.75, config.Ratio);
            Assert.Equal(ProtocolType.Udp, config.Protocol);
            Assert.Equal("south", config.Site);
            Assert.Equal(new[] { "a", "b" }, config.Hosts);
            // The address converter accepts a host name: "localhost" gives the IPv4 loopback.
            Assert.Equal(IPAddress.Loopback, config.Address);
            Assert.Equal("my-host.example.com", config.Service.Host);

            // Generating from an instance writes its current values, with Hosts going through the
            // custom converter's ToString.
            var generated = ConfigurationBuilder.Instance.GenerateConfigurationArray(config);
            Assert.Equal("a;b", generated.Single(s => s.Tag == "Hosts").Value);
            // The JSON string overload reads back what the array generated.
            Assert.Equal("250", ConfigurationBuilder.Instance.ParseConfiguration<SampleConfig>(JsonConvert.SerializeObject(generated)).PollingInterval.ToString());
            // Both Configuration list types are accepted, keyed by Key instead of Tag.
            Assert.Equal("north", ConfigurationBuilder.Instance.ParseConfiguration<SampleConfig>(
                new List<ConnectorBridge.Proxy.Model.Configuration> { new ConnectorBridge.Proxy.Model.Configuration { Key = "Site", Value = "north" } }).Site);
            Assert.Equal("x", ConfigurationBuilder.Instance.ParseConfiguration<SampleConfig>(
                new List<Models.Configuration> { new Models.Configuration { Key = "Name", Value = "x" } }).Name);
        }

        [Fact]
        public void ConversionRangeAndSelectorErrorsAreThrown()
        {
            // "-1" fails the uint conversion, giving a FormatException whose message names
            // System.UInt32.
            var conversion = Assert.Throws<FormatException>(() => ConfigFactory.Create<SampleConfig>(Settings(("Polling interval (ms)", "-1"))));
            Assert.Contains("System.UInt32", conversion.Message);
            // Range failures arrive wrapped as a FormatException, while selector failures throw
            // ArgumentOutOfRangeException directly. FolderConnector.ValidateConfiguration catches
            // both types for this reason.
            var range = Assert.Throws<FormatException>(() => ConfigFactory.Create<SampleConfig>(Settings(("Ratio", "2"))));
            Assert.IsType<ArgumentOutOfRangeException>(range.InnerException);
            // "Http" is not a member of the ProtocolType enum.
            Assert.Throws<FormatException>(() => ConfigFactory.Create<SampleConfig>(Settings(("Protocol", "Http"))));
            Assert.Throws<FormatException>(() => ConfigFactory.Create<SampleConfig>(Settings(("Address", "no address"))));
            Assert.Throws<ArgumentOutOfRangeException>(() => ConfigFactory.Create<SampleConfig>(Settings(("Site", "east"))));
        }

        [Fact]
        public void TheRangeRuleIsCultureInvariant()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a decimal comma, so formatting the bounds in this culture would give 0,5
            // and collide with the comma between the bounds.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var ratio = ConfigurationBuilder.Instance.GenerateConfigurationArray<SampleConfig>().Single(s => s.Tag == "Ratio");
                Assert.Equal("between:0.5,1.5", ratio.Validate);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
