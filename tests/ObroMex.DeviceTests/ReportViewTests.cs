using System.Net.Http;
using Newtonsoft.Json.Linq;
using ObroMex.Core.Models.Outbox;
using Xunit;

namespace ObroMex.DeviceTests
{
    /// <summary>
    /// A report's and the LED report's pull to refresh, a date-range filter, and the report view's other row actions.
    /// </summary>
    [Collection("phone")]
    public class ReportViewTests
    {
        readonly PhoneFixture _phone;

        public ReportViewTests(PhoneFixture phone)
        {
            _phone = phone;
        }

        [Fact]
        public void PullingTheReportDownShowsAnAnimalTheFarmAdded()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_Reports");
            _phone.Run("tap reportBrowserRow 0");
            var farm = _phone.Server.Snapshot();
            try
            {
                _phone.Server.AddOnFarm("animals", new JObject { ["animalName"] = "1099", ["sex"] = "Female", ["status"] = "Open", ["groupId"] = 1, ["dim"] = 20, ["isCulled"] = false }, nameof(OutboxKey.Search));

                var output = _phone.Run("refresh ListReportMvxRecyclerView", "screen");

                Assert.Contains("@report_toolbar_row_count \"2\"", output);
                Assert.Contains("@reportRowTitle \"1099\"", output);
            }
            finally
            {
                _phone.Server.Restore(farm);
            }
        }

        [Fact]
        public void PullingTheLedReportDownShowsAnAnimalTheFarmLit()
        {
            _phone.SignIn("anna", "meadow-7");
            _phone.Open("Menu_LedReport");
            try
            {
                _phone.Farm(HttpMethod.Post, "ledoperation/adhoctask", "{\"reportId\":11,\"animalIds\":[\"3\"]}");

                var output = _phone.Run("refresh ledReasonList", "screen");

                Assert.Contains("@txtLedAnimalName \"1047\"", output);
            }
            finally
            {
                _phone.Farm(HttpMethod.Post, "ledoperation/turnledoff", "{\"animalIds\":[3]}");
            }
        }
    }
}
