/*
 * Checks the banner controller against a real button object. A click must record one
 * "game.LinkClicked" analytics event carrying the configured link. The banner must hide on the
 * first Update after a database holding its tweakable is loaded. CreateBanner sets the tweakable,
 * link and button before sending Start.
 */
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Lopital.Tests
{
    public class BannerPanelControllerTests
    {
        private static GameObject CreateBanner(string tweakable, string link)
        {
            GameObject button = new GameObject("Button");
            button.AddComponent<Button>();
            GameObject banner = new GameObject("Banner");
            BannerPanelController controller = banner.AddComponent<BannerPanelController>();
            controller.m_tweakable = tweakable;
            controller.m_link = link;
            controller.m_button = button;
            banner.SendMessage("Start");
            return banner;
        }

        [Fact]
        public void ClickRecordsTheLinkEvent()
        {
            TestWorld.Start();
            GameObject banner = CreateBanner("TWEAKABLE_HIDE_BANNER", "https://example.org/news");
            // The count is taken after Start, so only events caused by the click are counted.
            int before = AnalyticsManager.Instance.m_events.Count;

            banner.GetComponent<BannerPanelController>().m_button.GetComponent<Button>().onClick.Invoke();

            Assert.Equal(before + 1, AnalyticsManager.Instance.m_events.Count);
            AnalyticsManager.AnalyticsEvent recorded = AnalyticsManager.Instance.m_events[before];
            Assert.Equal("game.LinkClicked", recorded.m_name);
            Assert.Equal("https://example.org/news", recorded.m_value);
        }

        [Fact]
        public void BannerHidesOnceTheLoadedDatabaseHoldsTheTweakable()
        {
            TestWorld.Start();
            GameObject banner = CreateBanner("TWEAKABLE_HIDE_BANNER", "https://example.org/news");

            banner.SendMessage("Update");
            // While the database lacks the tweakable, an Update leaves the banner active.
            Assert.True(banner.activeSelf);

            // The new database has the tweakable added with Value 1 and is loaded mid-run. The
            // very next Update must deactivate the banner, with no restart needed.
            Database.Instance.Load(TestWorld.WriteDatabase(document => document.Root.Add(
                new XElement("Tweakable", new XAttribute("ID", "TWEAKABLE_HIDE_BANNER"), new XElement("Value", 1)))));
            banner.SendMessage("Update");

            Assert.False(banner.activeSelf);
        }
    }
}
