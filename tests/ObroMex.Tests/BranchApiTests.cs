using ObroMex.Core.Attributes;
using ObroMex.Core.Interfaces.ApiServices;
using Xunit;

namespace ObroMex.Tests
{
    public class BranchApiTests
    {
        // The branch card's save uses one of two overloads of one name: both reach the branches' path.
        [Fact]
        public void OverloadedBranchEditIsSentToTheBranchesPath()
        {
            var dettacher = AttributeDettacher<IEntityApiService>.Of(() => "http://farm/api");

            Assert.Equal("http://farm/api/finishing/groupbranches", dettacher.GetUrl(nameof(IEntityApiService.EditBranchFinishing)));
        }
    }
}
