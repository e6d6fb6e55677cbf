// Stand-in for the AppMetrica SDK (AppMetrica, IYandexAppMetrica, YandexAppMetricaConfig): activation and every report are logged to the console.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The AppMetrica component: activates the SDK once in Awake (SetupMetrica) and keeps its object
/// across scenes; a second copy destroys itself.
/// </summary>
public class AppMetrica : MonoBehaviour
{
    private static bool isInitialized;
    private static IYandexAppMetrica metrica;

    private string ApiKey;
    protected bool LocationTracking = true;
    protected bool Logs = true;
    protected bool HandleFirstActivationAsUpdate;

    public static IYandexAppMetrica Instance
    {
        get { return metrica ?? (metrica = new YandexAppMetricaConsole()); }
    }

    protected void Awake()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            DontDestroyOnLoad(gameObject);
            SetupMetrica();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    protected virtual void SetupMetrica()
    {
        var config = new YandexAppMetricaConfig(ApiKey)
        {
            Logs = Logs,
            HandleFirstActivationAsUpdate = HandleFirstActivationAsUpdate,
            LocationTracking = LocationTracking
        };
        Instance.ActivateWithConfiguration(config);
        ProcessCrashReports();
    }

    /// <summary>
    /// Sends the crash reports of earlier runs; this build keeps none, so there is nothing to send.
    /// </summary>
    protected void ProcessCrashReports()
    {
    }
}

/// <summary>
/// The AppMetrica API.
/// </summary>
public interface IYandexAppMetrica
{
    void ActivateWithConfiguration(YandexAppMetricaConfig config);
    void SetUserProfileID(string userProfileID);
    void ReportUserProfile(YandexAppMetricaUserProfile profile);
    void ReportEvent(string message);
    void ReportEvent(string message, IDictionary<string, object> parameters);
    void SendEventsBuffer();
}

/// <summary>
/// Activation settings. Unset values keep the SDK's defaults.
/// </summary>
public struct YandexAppMetricaConfig
{
    public YandexAppMetricaConfig(string apiKey) : this()
    {
        ApiKey = apiKey;
    }

    public string ApiKey { get; private set; }
    public string AppVersion { get; set; }
    public int? SessionTimeout { get; set; }
    public bool? Logs { get; set; }
    public bool? HandleFirstActivationAsUpdate { get; set; }
    public bool? LocationTracking { get; set; }
}

/// <summary>
/// The implementation behind AppMetrica.Instance: writes each call to the console.
/// </summary>
internal class YandexAppMetricaConsole : IYandexAppMetrica
{
    private string userProfileId;

    public void ActivateWithConfiguration(YandexAppMetricaConfig config)
    {
        Debug.Log("AppMetrica: activated, app version " + config.AppVersion);
    }

    public void SetUserProfileID(string userProfileID)
    {
        userProfileId = userProfileID;
        Debug.Log("AppMetrica: user profile id " + userProfileID);
    }

    public void ReportUserProfile(YandexAppMetricaUserProfile profile)
    {
        foreach (var update in profile.GetUserProfileUpdates())
            Debug.Log("AppMetrica: profile " + userProfileId + " " + update);
    }

    public void ReportEvent(string message)
    {
        ReportEvent(message, null);
    }

    public void ReportEvent(string message, IDictionary<string, object> parameters)
    {
        Debug.Log("AppMetrica: event " + message +
                  (parameters == null ? string.Empty : " " + JsonConvert.SerializeObject(parameters)));
    }

    public void SendEventsBuffer()
    {
    }
}
