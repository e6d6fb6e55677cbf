// Stand-in for the AppMetrica SDK (YandexAppMetricaUserProfile, YandexAppMetricaAttribute): user-profile updates collected for the report.
using System.Collections.Generic;

/// <summary>
/// A set of user-profile updates to report together.
/// </summary>
public class YandexAppMetricaUserProfile
{
    private readonly List<YandexAppMetricaUserProfileUpdate> updates = new List<YandexAppMetricaUserProfileUpdate>();

    public YandexAppMetricaUserProfile Apply(YandexAppMetricaUserProfileUpdate update)
    {
        updates.Add(update);
        return this;
    }

    public List<YandexAppMetricaUserProfileUpdate> GetUserProfileUpdates()
    {
        return updates;
    }
}

/// <summary>
/// One change to one profile attribute.
/// </summary>
public class YandexAppMetricaUserProfileUpdate
{
    internal YandexAppMetricaUserProfileUpdate(string key, string operation, object value)
    {
        Key = key;
        Operation = operation;
        Value = value;
    }

    public string Key { get; private set; }
    public string Operation { get; private set; }
    public object Value { get; private set; }

    public override string ToString()
    {
        return Key + " " + Operation + " " + Value;
    }
}

/// <summary>
/// Makes the attributes of a user profile.
/// </summary>
public static class YandexAppMetricaAttribute
{
    public static YandexAppMetricaStringAttribute CustomString(string key)
    {
        return new YandexAppMetricaStringAttribute(key);
    }

    public static YandexAppMetricaNumberAttribute CustomNumber(string key)
    {
        return new YandexAppMetricaNumberAttribute(key);
    }

    public static YandexAppMetricaCounterAttribute CustomCounter(string key)
    {
        return new YandexAppMetricaCounterAttribute(key);
    }

    public static YandexAppMetricaBooleanAttribute CustomBoolean(string key)
    {
        return new YandexAppMetricaBooleanAttribute(key);
    }
}

public class YandexAppMetricaStringAttribute
{
    private readonly string key;

    internal YandexAppMetricaStringAttribute(string key)
    {
        this.key = key;
    }

    public YandexAppMetricaUserProfileUpdate WithValue(string value)
    {
        return new YandexAppMetricaUserProfileUpdate(key, "set", value);
    }

    public YandexAppMetricaUserProfileUpdate WithValueIfUndefined(string value)
    {
        return new YandexAppMetricaUserProfileUpdate(key, "set if undefined", value);
    }
}

public class YandexAppMetricaNumberAttribute
{
    private readonly string key;

    internal YandexAppMetricaNumberAttribute(string key)
    {
        this.key = key;
    }

    public YandexAppMetricaUserProfileUpdate WithValue(double value)
    {
        return new YandexAppMetricaUserProfileUpdate(key, "set", value);
    }
}

public class YandexAppMetricaCounterAttribute
{
    private readonly string key;

    internal YandexAppMetricaCounterAttribute(string key)
    {
        this.key = key;
    }

    public YandexAppMetricaUserProfileUpdate WithDelta(double delta)
    {
        return new YandexAppMetricaUserProfileUpdate(key, "add", delta);
    }
}

public class YandexAppMetricaBooleanAttribute
{
    private readonly string key;

    internal YandexAppMetricaBooleanAttribute(string key)
    {
        this.key = key;
    }

    public YandexAppMetricaUserProfileUpdate WithValue(bool value)
    {
        return new YandexAppMetricaUserProfileUpdate(key, "set", value);
    }
}
