using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DynamicConfig;
using Xunit;

namespace Game.Tests.DynamicConfig
{
    public class DynamicConfigTests
    {
        private const string Yaml = @"
config:
  version: 1.20
stage_data:
  vs_server_path: http://127.0.0.1:8080/vs/
  nested:
    depth: 3
payments:
  disabled: false
  http_timeout: 30
piggy_bank:
  goals: [25, 75, text]
stages:
  - name: Local
    configUrl: http://127.0.0.1/Prod.yml
";

        private static IDynamicConfig Create(DynamicConfigOptions options)
        {
            var config = DynamicConfigFactory.CreateConfig(new MemoryStream(Encoding.UTF8.GetBytes(Yaml)));
            config.Build(options);
            return config;
        }

        [Fact]
        public void NestedSectionsAnswerPresentMissingAndMistypedKeys()
        {
            var config = Create(new DynamicConfigOptions());

            Assert.Equal("1.20", config.Get<string>("config:version"));
            Assert.Equal("http://127.0.0.1:8080/vs/", config.Get<string>("stage_data:vs_server_path"));
            Assert.Equal(3, config.Get<int>("stage_data:nested:depth"));
            Assert.Equal(30L, config.Get<long>("payments:http_timeout"));
            Assert.False(config.Get<bool>("payments:disabled"));
            Assert.Equal(new object[] { 25, 75, "text" }, config.Get<List<object>>("piggy_bank:goals"));
            var stage = config.Get<List<object>>("stages").Cast<Dictionary<object, object>>().Single();
            Assert.Equal("http://127.0.0.1/Prod.yml", (string)stage["configUrl"]);

            Assert.Throws<KeyNotFoundException>(() => config.Get<int>("payments:missing"));
            int missing;
            Assert.False(config.TryGet("payments:missing", out missing));

            Assert.Throws<InvalidCastException>(() => config.Get<int>("stage_data:vs_server_path"));
            bool mistyped;
            Assert.False(config.TryGet("payments:http_timeout", out mistyped));
            List<object> notAList;
            Assert.False(config.TryGet("payments:disabled", out notAList));
            int depth;
            Assert.True(config.TryGet("stage_data:nested:depth", out depth));
            Assert.Equal(3, depth);
        }

        [Fact]
        public void PrefixAndVersionSectionsOverridePlainKeysInOrder()
        {
            const string yaml = @"
a: {x: base, y: base, z: base}
""1.2"": {a: {x: version, y: version}}
""1.3"": {a: {z: other}}
Google: {a: {x: google}}
";
            var config = DynamicConfigFactory.CreateConfig(new MemoryStream(Encoding.UTF8.GetBytes(yaml)));
            config.Build(new DynamicConfigOptions
            {
                Prefixes = new List<string> { "Google", "Android" },
                AppVersion = new Version("1.2.5"),
                VersionComparer = VersionComparer.Weak
            });

            Assert.Equal("google", config.Get<string>("a:x"));
            Assert.Equal("version", config.Get<string>("a:y"));
            Assert.Equal("base", config.Get<string>("a:z"));
        }
    }
}
