using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the game as the example does: its own PlayerPrefs file, no network unless it
/// says so, and the log captured. Start begins a new run, with the static state that the scripts
/// and the ad SDK hold as at start-up.
/// </summary>
public abstract class GameRun : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();
    readonly string prefs = Path.GetTempFileName();
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    protected GameRun()
    {
        Console.SetOut(log);
    }

    protected void Start(string identifier = "com.pelderix.trucks", Action setup = null)
    {
        Engine.Quit();
        typeof(Consent).GetField("firstRunOnly", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        typeof(AdmobMediationManager).GetField("AdCount", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 1);
        RewardBasedVideoAd.instance = null;
        Engine.prefsFile = prefs;
        Application.internetReachability = NetworkReachability.NotReachable;
        setup?.Invoke();
        Host.Start(identifier);
    }

    protected void StartGame()
    {
        Start();
        Do("Menu NoToBiggerTruck");
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands) Host.Command(command);
    }

    // Frames at real pace, for what another thread answers.
    protected void Until(Func<bool> done)
    {
        for (var i = 0; i < 500 && !done(); i++)
        {
            Thread.Sleep(10);
            Engine.Frame();
        }
    }

    protected string Log => log.ToString();

    protected int Count(string text) => Log.Split(text).Length - 1;

    protected static bool Active(string name) => Engine.Find(name) != null;

    protected static T Get<T>(string name) where T : class => Engine.Find(name).GetComponent<T>();

    public void Dispose()
    {
        Engine.Quit();
        AppStore.paid = false;
        CultureInfo.CurrentCulture = culture;
        Console.SetOut(console);
        File.Delete(prefs);
    }
}
