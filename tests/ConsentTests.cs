/*
 * Runs the consent form under different identifiers and network answers, and checks what it shows,
 * what its buttons do and how the answer carries into the ad SDKs and the next run. Runs are
 * offline by default; the online test swaps in a reachable network and an HttpClient whose handler
 * gives a fixed answer, then waits for the form with real-time frames. A second Start in the same
 * test reuses the prefs file and keeps the log, so counts there cover both runs.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ConsentTests : GameRun
{
    // Answers every request with the body, or fails when there is none.
    class Answer : HttpMessageHandler
    {
        readonly string body;

        public Answer(string body) => this.body = body;

        /// <summary>
        /// A null body throws from SendAsync, so the download started through Engine.http fails and
        /// the form has to fall back to its own text.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancel) =>
            body == null ? throw new HttpRequestException("unreachable") : Task.FromResult(new HttpResponseMessage { Content = new StringContent(body) });
    }

    [Fact]
    public void OfflineFormShowsTheBuiltInTextThenItsButtonsAndOpensThePublishersPrivacyLink()
    {
        Start();
        Assert.StartsWith("This app tracks how you play", Get<Text>("PolicyText").text);
        // Offline, the buttons appear at once, with no download to wait for.
        Assert.True(Active("Accept") && Active("Decline") && Active("Privacy"));
        Do("Consent PrivacyPolicy");
        Assert.Contains("Application.OpenURL: https://publisher-one.example/privacy\n", Log);
    }

    /// <summary>
    /// An HTML page and a failed request both give the built-in text, which begins as in the
    /// offline test.
    /// </summary>
    [Theory]
    [InlineData("Our policy, in plain text.", "Our policy, in plain text.")]
    [InlineData("<html><head></head><body>Not found</body></html>", "This app tracks")]
    [InlineData(null, "This app tracks")]
    public void OnlineFormShowsTheDownloadedTextUnlessTheAnswerIsHtmlOrAnError(string answer, string shown)
    {
        // Done in setup because Start first resets reachability to offline, and the host must see
        // these values when it starts.
        Start(setup: () =>
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Engine.http = new HttpClient(new Answer(answer));
        });
        // The buttons stay hidden until the download has answered; Until then pumps frames with
        // short sleeps, for at most 500 rounds.
        Assert.False(Active("Accept"));
        Until(() => Active("Accept"));
        Assert.StartsWith(shown, Get<Text>("PolicyText").text);
    }

    [Fact]
    public void PublishersWithoutATextLinkShowTheirOwnTextAndAnUnknownIdentifierIsRefused()
    {
        Start("com.obdatec.trucks");
        Assert.StartsWith("Our highest priority", Get<Text>("PolicyText").text);
        Do("Consent PrivacyPolicy");
        Assert.Contains("Application.OpenURL: https://publisher-ten.example/privacy-policy\n", Log);

        Start("com.unknown.trucks");
        Assert.Contains("Exception: Privacy Policy or Publisher ID is NULL. No Ads will be Served. Please Fix.", Log);
        Assert.Null(Get<Text>("PolicyText").text);
        Assert.False(Active("Accept"));
    }

    [Fact]
    public void AcceptedConsentStartsBothAdSdksAndTheNextRunSkipsTheForm()
    {
        Start();
        Do("Consent ConsentAccepted");
        // Accepted consent is stored as 2; the declined test stores 1.
        Assert.Equal(2, PlayerPrefs.GetInt("ConsentValue", 0));
        Assert.False(Active("Consent"));
        Assert.Contains("ConsoliAds: initialised, user consent True", Log);
        Assert.Contains("MobileAds: initialised", Log);
        Assert.Contains("Interstitial ca-app-pub-0000000000000000/0000000003: load\n", Log);
        // No npa=1 parameter means personalised ads were requested.
        Assert.DoesNotContain("npa=1", Log);

        Start();
        Assert.False(Active("Consent"));
        // The log spans both runs: the second run starts MobileAds again without the form, giving
        // two lines.
        Assert.Equal(2, Count("MobileAds: initialised"));
    }

    [Fact]
    public void DeclinedConsentAsksForNonPersonalisedAdsAndTheNextRunShowsTheFormAgain()
    {
        Start();
        Do("Consent ConsentDeclined");
        Assert.Equal(1, PlayerPrefs.GetInt("ConsentValue", 0));
        Assert.Contains("ConsoliAds: initialised, user consent False", Log);
        Assert.Contains("Interstitial ca-app-pub-0000000000000000/0000000003: load npa=1", Log);
        Assert.Contains("RewardedVideo ca-app-pub-0000000000000000/0000000004: load npa=1", Log);

        Start();
        Assert.True(Active("Accept"));
        // Still one: after a decline, the second run waits at the form and doesn't start
        // MobileAds.
        Assert.Equal(1, Count("MobileAds: initialised"));
    }
}
