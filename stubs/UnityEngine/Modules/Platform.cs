// Stand-in for the Unity engine (Social, UnityEngine.SocialPlatforms, AndroidJavaObject/AndroidJavaClass): no platform services; sign-in answers false, Java calls are logged and a memory field answers this machine's memory.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>A user of the social platform.</summary>
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    /// <summary>The user signed in on this device.</summary>
    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>The local user when no platform service is present: never signed in.</summary>
    public class LocalUser : ILocalUser
    {
        public string userName => string.Empty;
        public string id => "0";
        public bool authenticated => false;

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("Social: no platform service; sign-in refused.");
            callback?.Invoke(false);
        }
    }
}

namespace UnityEngine
{
    /// <summary>The social platform; its local user never signs in.</summary>
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
    }

    /// <summary>A Java object. There is no Java VM here: each call is logged and answers the default (an object result is a blank
    /// Java object), but a field that names the device's memory answers this machine's memory in bytes.</summary>
    public class AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log($"AndroidJavaObject: new {className}");
        }

        private static T Answer<T>(string what)
        {
            Debug.Log($"AndroidJava: {what} (no Java VM; default result)");
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(what);
            }
            return default(T);
        }

        public void Call(string methodName, params object[] args) => Answer<object>($"{className}.{methodName}");
        public T Get<T>(string fieldName)
        {
            if (fieldName.IndexOf("memory", StringComparison.OrdinalIgnoreCase) >= 0 && typeof(T) != typeof(AndroidJavaObject))
            {
                return (T)Convert.ChangeType(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes, typeof(T));
            }
            return Answer<T>($"{className}.{fieldName}");
        }
        public void CallStatic(string methodName, params object[] args) => Answer<object>($"{className}.{methodName}");
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>($"{className}.{methodName}");
        public T GetStatic<T>(string fieldName) => Answer<T>($"{className}.{fieldName}");
    }

    /// <summary>A Java class, for static calls.</summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
