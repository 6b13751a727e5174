using System.Collections.Generic;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A launch URL from a home-automation app: query keys are case-insensitive and a later
    /// value replaces an earlier one; the "source" key names the app to go back to.
    /// </summary>
    [Collection("Engine")]
    public class LaunchUrlRulesTests
    {
        [Fact]
        public void QueryKeysAreLowerCasedAndTheLastValueWins()
        {
            var business = RulesTestEnvironment.Business;
            var arguments = (Dictionary<string, string>)business.GetType().GetProperty("LaunchArguments").GetValue(business);
            arguments.Clear();
            try
            {
                RulesTestEnvironment.Call(business, "OnOpenUrl", "player://open?Source=control4&media=42&SOURCE=savant");

                Assert.Equal("savant", business.GetType().GetProperty("LaunchSource").GetValue(business));
                Assert.Equal("42", arguments["media"]);
                Assert.Equal(2, arguments.Count);
            }
            finally
            {
                arguments.Clear();
            }
        }
    }
}
