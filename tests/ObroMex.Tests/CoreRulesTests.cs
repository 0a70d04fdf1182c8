using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using ObroMex.Core.Attributes;
using ObroMex.Core.Enums;
using ObroMex.Core.Helpers;
using ObroMex.Core.Interfaces;
using ObroMex.Core.Interfaces.ApiServices;
using ObroMex.Core.IProviders;
using ObroMex.Core.Models.Infra;
using ObroMex.Core.Models.System.Login;
using ObroMex.Core.Providers;
using ObroMex.Core.Repositories;
using ObroMex.Core.Services;
using Xunit;

namespace ObroMex.Tests
{
    /// <summary>
    /// Rules of the shared core that the jobs rest on, run against the core's own services.
    /// </summary>
    public class CoreRulesTests
    {
        /// <summary>
        /// Registered once, process-wide, before any test in this class, so the core services built
        /// here can resolve logging and the model repository.
        /// </summary>
        static CoreRulesTests()
        {
            Mvx.IoCProvider.RegisterSingleton<IDebugTraceProvider>(new DebugTraceProvider());
            Mvx.IoCProvider.RegisterSingleton<IBradarixProvider>(new SilentLog());
            Mvx.IoCProvider.RegisterSingleton<ILogService>(new LogService());
            Mvx.IoCProvider.RegisterSingleton<IBizModelRepository>(new BizModelRepository());
        }

        [Theory]
        [InlineData("2.1.0.0", true)]
        [InlineData("2.0.9.9", false)]
        [InlineData("not a version", false)]
        [InlineData(null, false)]
        public void ClientVersionIsCheckedAgainstTheServersAndroidMinimum(string clientVersion, bool allowed)
        {
            var supported = new SupportedClientVersionsModel { MinMobileAndroidVersion = "2.1.0.0", MinMobileIOSVersion = "9.0.0.0" };

            Assert.Equal(allowed, new CompatibilityService().IsClientVersionAllowed(clientVersion, supported, DeviceOperationSystem.Android));
        }

        [Fact]
        public void ClientWithoutServerMinimumIsAllowed()
        {
            // With no server minimum known, any client is allowed, even "0.1".
            Assert.True(new CompatibilityService().IsClientVersionAllowed("0.1", null, DeviceOperationSystem.Android));
        }

        [Theory]
        [InlineData("4.3.0.0", "4.3.9.1", true)]
        [InlineData("4.3.0.0", "4.2.9.9", false)]
        [InlineData(null, "4.0", true)]
        public async Task ServerVersionIsComparedOnMajorAndMinorOnly(string minimum, string server, bool allowed)
        {
            Assert.Equal(allowed, await new CompatibilityService().IsServerVersionAllowed(minimum, server));
        }

        [Fact]
        public void ResponseIsReadUnderItsJsonPath()
        {
            var json = "{\"result\":{\"reports\":[{\"id\":3},{\"id\":5}]}}";

            var ids = JsonHelper.DeSerializerResponse<List<Dictionary<string, int>>>(json, "result.reports");

            Assert.Equal(new[] { 3, 5 }, new[] { ids[0]["id"], ids[1]["id"] });
            // An absent path, or no path over a bare array, yields null rather than throwing.
            Assert.Null(JsonHelper.DeSerializerResponse<List<object>>(json, "result.missing"));
            Assert.Null(JsonHelper.DeSerializerResponse<List<object>>("[1,2]"));
        }

        [Fact]
        public void ApiUrlIsBuiltFromTheInterfaceAttribute()
        {
            var dettacher = AttributeDettacher<ISireApiService>.Of(() => "http://farm/api");

            // The route follows the base after a slash; "{0}" is left for the caller to fill.
            Assert.Equal("http://farm/api/bulls/{0}", dettacher.GetUrl(nameof(ISireApiService.RemoveSire)));
            Assert.Equal("http://farm/api/bulls", dettacher.GetUrl(nameof(ISireApiService.GetAllSireLists)));
        }

        [Fact]
        public void SuggestionsFilterByContainsOrByStart()
        {
            // "Calf Barn" contains "barn" without starting with it, so Contains finds 3 and
            // StartWith 2; case is ignored.
            var items = new[] { "Barn A", "Calf Barn", "barnyard" }.GetSelectItemsSource(s => s);

            Assert.Equal(3, SearchHelper.SearchSuggestions("BARN", items, SearchMode.Contains, false).Count);
            Assert.Equal(2, SearchHelper.SearchSuggestions("barn", items, SearchMode.StartWith, false).Count);
            // An empty query finds nothing unless the last flag is set, which returns every item.
            Assert.Empty(SearchHelper.SearchSuggestions("", items, SearchMode.Contains, false));
            Assert.Equal(3, SearchHelper.SearchSuggestions("", items, SearchMode.Contains, true).Count);
        }

        private class SilentLog : IBradarixProvider
        {
            public VerbosityLevel MinVerbosityLevel { get; set; }
            public void Info(string tag, string text) { }
            public void Warn(string tag, string text) { }
            public void Error(string tag, string text) { }
            public void SetDeviceString(string key, string val) { }
            public void AddTagFilter(string filter) { }
            public void RemoveTagFilter(string filter) { }
        }
    }
}
