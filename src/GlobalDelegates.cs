/// <summary>
/// Global delegates: a config update handler and a parameterless end callback.
/// </summary>
public delegate void ConfigUpdateHandler(YandexAppMetricaConfig config);

public delegate void OnEndCallback();
