/*
 * Checks that Tool.GetRelativeTime gives the expected phrase for ages from seconds to years.
 */
using System;
using Xunit;

namespace PegBoard.Tests
{
    public class ToolTests
    {
        [Fact]
        public void GetRelativeTime_NamesEachRange()
        {
            // Each case builds a Tool whose timestamp is the current time minus the given age.
            string Ago(TimeSpan age) => new Tool("id", "Name", "", DateTime.Now - age, "/tools/id").GetRelativeTime();

            Assert.Equal("just now", Ago(TimeSpan.FromSeconds(30)));
            // Ninety seconds is expected as "1 minute ago", so part of a unit is dropped; the same
            // holds for 5.5 hours below.
            Assert.Equal("1 minute ago", Ago(TimeSpan.FromSeconds(90)));
            Assert.Equal("5 hours ago", Ago(TimeSpan.FromHours(5.5)));
            Assert.Equal("1 day ago", Ago(TimeSpan.FromHours(30)));
            Assert.Equal("2 months ago", Ago(TimeSpan.FromDays(65)));
            Assert.Equal("3 years ago", Ago(TimeSpan.FromDays(1100)));
        }
    }
}
