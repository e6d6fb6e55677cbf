/*
 * Runs the client side of a networked game object by building its behaviour from a config as a set
 * of "aspects". Each aspect is created from an aspect config and keyed by its concrete type, and
 * at most one implementation per interface type is active at a time. OnDeserialize reads the
 * initial state and then either runs Initialize or releases the object back to the cache.
 * Initialize fills the aspect maps, starts the aspects flagged as started, notifies them and
 * registers the proxy in the shared objects container. Server RPCs then switch active aspects by a
 * byte index into the network aspect config list, and ReleaseCache reverses the registration.
 * Other code holds ProxyNetworkGameObject instead of this instance, and equality and hashing go
 * through that proxy.
 */
namespace Core.Shared.GameLogic.GameObjects
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Aspects;
  using Aspects.CollidableObjects;
  using Aspects.Configs;
  using Core.Shared.Factories;
  using Core.Visual;
  using Core.GameLogic.Morphing;
  using FogOfWar;
  using JetBrains.Annotations;
  using Scripts.Core.GameLogic.Aspects.Conditions;
  using UnityEngine;
  using Debug = Core.Debug;
  using UnityEngine.Networking;

  public class NetworkObject : NetworkBehaviour, IProxyTarget<INetworkGameObject>, INetworkGameObject
  {
    /// <summary>
    /// Read on every access, so it always points at the container of the current mode data; the
    /// proxy is added to it on creation and removed from it on destruction.
    /// </summary>
    private static global::Core.Shared.GameLogic.GameModes.InGameObjectsContainer ObjectsContainer => global::Core.Client.Game.Data.ModeData.ObjectsContainer;

    #region FIELDS

    /// <summary>
    /// The object's config. SetConfig assigns it only while it is null, so a value serialized on
    /// the prefab wins over any config later passed to Initialize.
    /// </summary>
    [SerializeField]
    private GameObjectConfig gameObjectOverrideConfig;

    [SerializeField, UsedImplicitly]
    private GameObjectType gameObjectType;

    /// <summary>
    /// Every aspect created by InitializeAspectsHelper, keyed by its concrete runtime type.
    /// Dictionary.Add throws if two configs produce the same concrete type.
    /// </summary>
    [UsedImplicitly]
    private readonly Dictionary<Type, IAspect> allObjectAspects = new Dictionary<Type, IAspect>();

    /// <summary>
    /// The subset of the created aspects that implement INetworkAspect. RemoveOldAspects compares
    /// the components found in the hierarchy against these keys.
    /// </summary>
    private readonly Dictionary<Type, INetworkAspect> networkAspects = new Dictionary<Type, INetworkAspect>();

    /// <summary>
    /// Network aspect configs in creation order. The position of a config in this list is the byte
    /// index that RpcSyncActiveAspect receives.
    /// </summary>
    private readonly List<AspectConfig> networkAspectsConfigs = new List<AspectConfig>();

    /// <summary>
    /// Reverse lookup from a config to its position in networkAspectsConfigs.
    /// </summary>
    private readonly Dictionary<AspectConfig, byte> networkAspectsConfigsDictionary = new Dictionary<AspectConfig, byte>();

    /// <summary>
    /// Maps an interface type to its current implementation. A null value means the interface is
    /// known but no implementation of it was started.
    /// </summary>
    private readonly Dictionary<Type, IAspect> activeAspects = new Dictionary<Type, IAspect>();

    private readonly ServiceConditionsMonitors serviceConditionsMonitor = new ServiceConditionsMonitors();

    /// <summary>
    /// Maps Unity objects to their replacements. It is rebuilt from the config on each Initialize
    /// and extended by AddObjectOverriders.
    /// </summary>
    private readonly Dictionary<UnityEngine.Object, UnityEngine.Object> objectOverriders =
      new Dictionary<UnityEngine.Object, UnityEngine.Object>();

    /// <summary>
    /// Groups added at runtime. GetGroups puts them ahead of the config's groups.
    /// </summary>
    private List<global::Shared.Core.Groups.ObjectGroup> additiveGroups = new List<global::Shared.Core.Groups.ObjectGroup>();

    /// <summary>
    /// Created lazily by CreateProxyIfNeed. ReleaseCache detaches and clears it.
    /// </summary>
    private ProxyNetworkGameObject proxyObject;

    private short userId;

    /// <summary>
    /// Set only from the initial state in OnDeserialize; it stays 0 until that state arrives.
    /// </summary>
    private uint netId;

    private bool belongToUser; //Пренадлежит юзверю с контроллером, иначе это обьект мира

    private bool _isDestroyed;

    /// <summary>
    /// Becomes true after the first Initialize. RpcInitialize re-runs Initialize only once this is
    /// set.
    /// </summary>
    private bool isFirstInitialized;

    /// <summary>
    /// True from the end of Initialize until ReleaseCache. It decides whether non-network
    /// components are added and whether a freshly started aspect gets AllAspectsStarted at once.
    /// </summary>
    private bool isInitialized;

    /// <summary>
    /// Хранит в себе обьекты в которые можно превратиться.
    /// </summary>
    private Stack<MorphingObject> morphingStack;

    //Закешированные аспекты
    private List<Aspects.Configs.AspectsConfigContainer> cachedAspectConfigs;
    /// <summary>
    /// These caches and the one above are filled on first access; nothing in this class resets
    /// them, so the lists stay tied to the config that was read first.
    /// </summary>
    private List<Aspects.Configs.AspectsConfigContainer> cachedClientAspectConfigs;
    private List<Aspects.Configs.AspectsConfigContainer> cachedServerAspectConfigs;
    #endregion

    #region PROPERTIES

    #region MORPHING

    public float MorphingTime { get; set; }
    public float StartMorphTime { get; set; }

    /// <summary>
    /// Raised from RpcOnMorphedTo with the target object, resolved by its net id, and the isBack
    /// flag.
    /// </summary>
    public event Action<IGameObject, bool> OnMorphedTo;
    public event Action<bool> OnPreMorph;

    #endregion

    #endregion

    /// <summary>
    /// Базовый конструктор! Обязательно иметь пустой конструктор
    /// </summary>
    public NetworkObject()
    {
    }

    public Vector3 Position
    {
      get
      {
        return this.transform.position;
      }
    }

    #region Кэшированные конструкции

    /// <summary>
    /// Cached accessor. Кэшированный метод обращения. Поиск не оптимален вообще. На данный момент.
    /// </summary>
    private List<AspectsConfigContainer> AspectConfigs
    {
      get
      {
        // The null-coalescing assignment calls GetAspects only on the first read and returns the
        // stored list afterwards.
        return this.cachedAspectConfigs ?? (this.cachedAspectConfigs = this.GameObjectConfig.GetAspects());
      }
    }

    /// <summary>
    /// <see cref="AspectConfigs"/>
    /// </summary>
    private List<AspectsConfigContainer> ClientAspectConfigs
    {
      get
      {
        return this.cachedClientAspectConfigs ?? (this.cachedClientAspectConfigs = this.GameObjectConfig.GetClientAspects());
      }
    }

    /// <summary>
    /// <see cref="AspectConfigs"/>
    /// </summary>
    private List<Aspects.Configs.AspectsConfigContainer> ServerAspectConfigs
    {
      get
      {
        return this.cachedServerAspectConfigs ?? (this.cachedServerAspectConfigs = this.GameObjectConfig.GetServerAspects());
      }
    }
    #endregion

    #region INetworkGameObject

    public GameObjectType GameObjectType
    {
      get
      {
        return this.gameObjectType;
      }

      set
      {
        this.gameObjectType = value;
      }
    }

    /// <summary>
    /// Creates the proxy on demand. If the object is marked destroyed and has no proxy yet, no
    /// proxy is created and this returns null.
    /// </summary>
    public INetworkGameObject ProxyObject
    {
      get
      {
        this.CreateProxyIfNeed(false);
        return this.proxyObject;
      }
    }

    public short UserId
    {
      get
      {
        return this.userId;
      }

      set
      {
        if (this.userId != value)
        {
          this.userId = value;
          
        }
      }
    }

    public uint NetId
    {
      get
      {
        // A value of 0 means the initial state was not received yet; the error is logged but 0 is
        // still returned.
        if (this.netId == 0)
        {
          Debug.LogError("Net id on client equals null!!! Something must be going wrong!!!");
        }

        return this.netId;
      }
    }

    /// <summary>
    /// Invoked with true from OnStartAuthority and with false from OnStopAuthority.
    /// </summary>
    public Action<bool> NetworkAuthorityChanged { get; set; }

    public CacheObjectReceiveType CacheObjectReceiveType
    {
      get
      {
        return this.GameObjectConfig.CacheObjectReceiveType;
      }
    }

    public Action<IGameObject> OnDestroy { get; set; }

    public bool IsDestroyed
    {
      get
      {
        // Unity's overloaded == makes this true both after the Unity object is destroyed and when
        // the flag has been set.
        return this.gameObject == null || this._isDestroyed;
      }

      protected set
      {
        this._isDestroyed = value;
      }
    }

    /// <summary>
    /// GameObject unique network identity.
    /// </summary>
    public NetworkIdentity NetworkIdentity { get; set; }

    public GameObjectConfig GameObjectConfig
    {
      get
      {
        return this.gameObjectOverrideConfig;
      }

      set
      {
        this.gameObjectOverrideConfig = value;
      }
    }

    public UnityEngine.Collider Collider
    {
      get
      {
        // Null when no ICollidableObjectAspect is active, including when one exists but was never
        // started.
        return this.GetActiveAspect<ICollidableObjectAspect>()?.Collider;
      }
    }

    public List<global::Shared.Core.Groups.ObjectGroup> AdditiveGroups
    {
      get
      {
        return this.additiveGroups;
      }
    }

    /// <summary>
    /// Always returns a new list. With additive group A and config groups B and C the result is A,
    /// B, C; with no additive groups it is just a copy of the config's groups.
    /// </summary>
    public List<global::Shared.Core.Groups.ObjectGroup> GetGroups
    {
      get
      {
        if (this.AdditiveGroups.Count == 0)
        {
          return this.GameObjectConfig.GetGroupConfig.Groups.ToList();
        }

        var result = new List<global::Shared.Core.Groups.ObjectGroup>();

        foreach (var additiveGroup in this.AdditiveGroups)
        {
          result.Add(additiveGroup);
        }

        foreach (var group in this.GameObjectConfig.GetGroupConfig.Groups)
        {
          result.Add(group);
        }

        return result;
      }
    }

    public bool BelongsToUser
    {
      get
      {
        return this.belongToUser;
      }
      set
      {
        // The event fires only on a real change. Handler exceptions are logged, so the new value
        // stays stored even if a handler fails.
        bool sendAction = !(this.belongToUser == value);
        this.belongToUser = value;

        if (sendAction)
        {
          try
          {
            this.OnChangeBelongToUser?.Invoke(value);
          }
          catch (Exception ex)
          {
            Debug.LogError("Проблема на " + nameof(this.OnChangeBelongToUser) + ": " + ex);
          }
        }
      }
    }

    public Action<bool> OnChangeBelongToUser { get; set; }

    public IVisualTransform VisualRootTransform { get; private set; }
    #endregion

    #region IGameObject
    
    /// <summary>
    /// The destroyed flag is cleared first because CreateProxyIfNeed refuses to create a proxy for
    /// a destroyed object, and the aspects created below receive that proxy.
    /// </summary>
    public void Initialize(GameObjectConfig config)
    {
      this.IsDestroyed = false;
      this.SetConfig(config);

      // The visual root is created once and kept across reinitialisations; it is snapped back to
      // the local origin on every call.
      if (this.VisualRootTransform == null)
      {
        this.VisualRootTransform = VisualExtensions.GreateEmptyVisualTransform();
        this.VisualRootTransform.transform.parent = this.transform;

      }

      this.VisualRootTransform.transform.localPosition = Vector3.zero;
      this.VisualRootTransform.transform.localRotation = Quaternion.identity;

      // Only logs; a missing group config does not stop initialisation.
      if (gameObjectOverrideConfig.GetGroupConfig == null || gameObjectOverrideConfig.GetGroupConfig.Groups.Length == 0)
      {
        Debug.LogError($"GameObject with id {this.GameObjectConfig.UniqueId} doesn't have set layers!!! Its important to add this!!!");
      }
      
      // Order: rebuild the overrides, create the aspects, activate those flagged as started,
      // notify every active aspect, then register the proxy in the objects container.
      this.InitializeObjectOverriders();
      this.InitializeAspects(); 
      this.StartAspects(); 
      this.InvokeAllAspectsLoaded();
      this.OnCreateIGameObject();

      // Runs only on the first initialisation: it disables INetworkAspect components in the
      // hierarchy whose type was not created from the config.
      if (!this.isFirstInitialized)
      {
        this.RemoveOldAspects();
      }

      this.isFirstInitialized = true;
      this.isInitialized = true;
    }
    #endregion
    
    #region INetworkAspectsOverrides

    /// <summary>
    /// Инициализация переопределений
    /// </summary>
    private void InitializeObjectOverriders()
    {
      this.objectOverriders.Clear();
      this.objectOverriders.AddOverides(this.GameObjectConfig);
    }

    public void AddObjectOverriders(IEnumerable<IObjectOverridePair> overrides)
    {
      this.objectOverriders.AddOverides(overrides);
    }

    public TObj GetOverrideForObject<TObj>(TObj obj) where TObj : UnityEngine.Object
    {
      return this.objectOverriders.GetOverrideForObject(obj);
    }
    #endregion

    #region DATA
    /// <summary>
    /// Silently ignores an aspect whose concrete type is unknown or whose interface type is not
    /// registered. The instance passed in is the one switched to, not the stored one.
    /// </summary>
    public void TrySetActiveAspect(IAspect newActiveAspect)
    {
      var realizationType = newActiveAspect.GetType();
      if (!this.allObjectAspects.ContainsKey(realizationType))
      {
        return;
      }

      if (!this.activeAspects.ContainsKey(newActiveAspect.InterfaceType))
      {
        return;
      }

      var oldActiveAspect = this.activeAspects[newActiveAspect.InterfaceType];

      this.SwitchActiveAspect(oldActiveAspect, newActiveAspect);
    }

    /// <summary>
    /// Returns <c>true</c> if game object have aspect with key = <typeparamref name="TAspect"/>
    /// </summary>
    /// <typeparam name="TAspect"></typeparam>
    /// <returns></returns>
    public bool IHaveAspect<TAspect>() where TAspect : IAspect 
    {
      // The lookup key is the interface type, so true also when the interface is registered with
      // no started implementation.
      if (this.activeAspects == null)
      {
        Debug.LogError("Wait initialize object!");
        return false;
      }
      
      Type interfaceType = typeof(TAspect);

      return this.activeAspects.ContainsKey(interfaceType);
    }

    /// <summary>
    /// Logs and returns without switching if either type is unknown.
    /// </summary>
    public void SetActiveAspect(Type interfaceType, Type realisationType)
    {
      if (!this.activeAspects.ContainsKey(interfaceType))
      {
        Debug.LogError("Don't find aspect interface!");
        return;
      }

      if (!this.allObjectAspects.ContainsKey(realisationType))
      {
        Debug.LogError("Don't find aspect type in network object!");
        return;
      }

      IAspect oldActiveAspect = this.activeAspects[interfaceType];
      IAspect newActiveAspect = this.allObjectAspects[realisationType];

      this.SwitchActiveAspect(oldActiveAspect, newActiveAspect);
    }

    /// <summary>
    /// Base method for all objects! Use this if you know what you do =)
    /// </summary>
    /// <typeparam name="TAspect"></typeparam>
    /// <typeparam name="TAspectRealization"></typeparam>
    /// <returns></returns>
    public TAspectRealization SetActiveAspect<TAspect, TAspectRealization>()
      where TAspect : IAspect
      where TAspectRealization : TAspect, new()
    {
      // On an unknown interface or implementation this logs and returns default, which is null for
      // reference types.
      Type interfaceType = typeof(TAspect);
      if (!this.activeAspects.ContainsKey(interfaceType))
      {
        Debug.LogError("Don't find aspect interface!");
        return default(TAspectRealization);
      }

      Type realizationType = typeof(TAspectRealization);
      if (!this.allObjectAspects.ContainsKey(realizationType))
      {
        Debug.LogError("Don't find aspect type in network object!");
        return default(TAspectRealization);
      }

      IAspect oldActiveAspect = this.activeAspects[interfaceType];
      IAspect newActiveAspect = this.allObjectAspects[realizationType];

      this.SwitchActiveAspect(oldActiveAspect, newActiveAspect);

      return (TAspectRealization) newActiveAspect;
    }

    /// <summary>
    /// Returns current active aspect for game object 
    /// </summary>
    /// <typeparam name="TAspect"></typeparam>
    /// <returns></returns>
    public TAspect GetActiveAspect<TAspect>()
      where TAspect : IAspect
    {
      // Returns default when the interface is not registered and also when it is registered with a
      // null, never-started entry.
      if (this.activeAspects == null)
      {
        Debug.LogError("Wait initialize object!");
        return default(TAspect);
      }

      Type aspectInterfaceType = typeof(TAspect);
      if (!this.activeAspects.ContainsKey(aspectInterfaceType))
      {
        return default(TAspect);
      }

      return (TAspect)this.activeAspects[aspectInterfaceType];
    }
    #endregion

    #region NetworkObject

    /// <summary>
    /// On this class it only logs; the object is not sent to the cache.
    /// </summary>
    public void SendToCache()
    {
      Debug.LogError("You can't send network object to cache in client! Object: " + this.gameObject?.name);
    }
    
    /// <summary>
    /// Forces the proxy to exist even though a cached object is still marked destroyed, then
    /// reactivates the GameObject.
    /// </summary>
    public void InitializeCache()
    {
      this.CreateProxyIfNeed(true);
      this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Order matters here. The proxy is warned first, then OnDestroy handlers receive a proxy that
    /// still points at this object. Aspects and fader effects are stopped, and only then is the
    /// proxy detached so that old holders can no longer reach this instance.
    /// </summary>
    public void ReleaseCache()
    {
      if (this.proxyObject != null)
      {
        this.proxyObject.PreReleaseCache();
      }

      this.OnDestroyIGameObject();
      this.StopAspects();
      this.VisualRootTransform?.Fader?.StopAllShiftedEffects();
      if (this.proxyObject != null)
      {
        this.proxyObject.ReferenceObject = null;
        this.proxyObject = null;
      }

      this.gameObject.SetActive(false);

      // Resetting ownership raises OnChangeBelongToUser if the object was owned, and only after
      // that are the handlers dropped.
      this.BelongsToUser = false;
      this.OnChangeBelongToUser = null;
      this.isInitialized = false;
    }
    
    /// <summary>
    /// The transform is placed before the object is activated.
    /// </summary>
    [ClientRpc]
    private void RpcInitializeCache(Vector3 position, Vector3 rotation)
    { 
      this.transform.position = position;
      this.transform.localEulerAngles = rotation;
      this.InitializeCache();
    }

    /// <summary>
    /// The object is released first and only then moved, so the new position is applied to the
    /// deactivated object.
    /// </summary>
    [ClientRpc]
    private void RpcReleaseCache(Vector3 position, Vector3 rotation)
    {
      this.ReleaseCache();
      this.transform.position = position;
      this.gameObject.transform.localEulerAngles = rotation;
    }
    #endregion

    #region SERVER RPC DEFINES

    [ClientRpc]
    private void RpcInitialize()
    {
      // Re-runs Initialize with the kept config only after a first initialisation; otherwise it
      // only logs.
      if (this.isFirstInitialized && this.GameObjectConfig != null)
      {
        this.Initialize(this.GameObjectConfig);
      }
      else
      {
        Debug.LogError("RpcInitialize skiped! " + this.name);
      }
    }

    [ClientRpc]
    private void RpcSyncUserId(short value)
    {
      this.UserId = value;
    }

    #endregion
    
    #region PRIVATE PROXED

    /// <summary>
    /// Without force, a destroyed object gets no new proxy; with force, one is created regardless.
    /// </summary>
    private void CreateProxyIfNeed(bool force)
    {
      if (this.proxyObject == null)
      {
        if (!force && this.IsDestroyed)
        {
          Debug.LogError("Взятие прокси у задестроенного обьекта. может и норма? " + this.name);
          return;
        }

        this.proxyObject = new ProxyNetworkGameObject{ReferenceObject = this};
      }
    }

    public void SetNetworkDirty()
    {
      // Sets the first dirty bit of this behaviour's UNet dirty mask.
      base.SetDirtyBit(1u);
    }

    #endregion

    #region PRIVATE INITIALIZE

    /// <summary>
    /// The first config wins. The GameObject is renamed only when the config is actually assigned.
    /// </summary>
    private void SetConfig(GameObjectConfig config)
    {
      if (this.gameObjectOverrideConfig == null)
      {
        this.gameObjectOverrideConfig = config;
        this.gameObject.name = this.GameObjectConfig.name;
      }
    }

    /// <summary>
    /// Создает новые версии аспекта в независимости "изменились" ли интерфейсы или нет.
    /// Потом, когда старый в идеале удален, мы проверяем.
    /// </summary>
    private void InitializeAspects()
    {
      // Clearing all maps means each Initialize creates fresh aspect instances; the previous ones
      // are simply dropped from these maps.
      this.serviceConditionsMonitor.Clear();
      this.networkAspects.Clear();
      this.allObjectAspects.Clear();
      this.activeAspects.Clear();
      this.networkAspectsConfigs.Clear();
      this.networkAspectsConfigsDictionary.Clear();

      // Client-only components are added only while the object is not initialised.
      if (!this.isInitialized)
      {
        //Важно реализовать не сетевые аспекты которые присутствуют только на клиенте.
        this.CreateNotNetworkAspects();
      }

      //Добавляем аспекты из общего конфига
      this.InitializeAspectsHelper(this.AspectConfigs);
      //Добаставляем аспекты с конфига для клиента
      this.InitializeAspectsHelper(this.ClientAspectConfigs);

      // Every created aspect that implements INetworkAspect is indexed by its concrete type.
      foreach (var aspect in this.allObjectAspects.Values)
      {
        if (aspect is INetworkAspect newAspect)
        {
          this.networkAspects.Add(newAspect.GetType(), newAspect);
        }
      }
    }

    private void InitializeAspectsHelper(List<Aspects.Configs.AspectsConfigContainer> containers)
    {
      foreach (var aspectsConfigContainer in containers)
      {
        if (aspectsConfigContainer.AspectConfig == null)
        {
          Debug.LogError("Try find null aspect config in " + this.GameObjectConfig.name);
          continue;
        }

        // Aspects are created with the proxy, not with this instance.
        IAspect objectAspect = aspectsConfigContainer.AspectConfig.Create(this.ProxyObject);
        this.allObjectAspects.Add(objectAspect.GetType(), objectAspect);
        objectAspect.InterfaceType = aspectsConfigContainer.AspectConfig.ObjectInterfaceType;
        if (objectAspect is INetworkAspect)
        {
          // The index is the count before adding, so the first network config gets 0 and the
          // second 1. The byte cast wraps, so a 257th config would also get 0.
          this.networkAspectsConfigsDictionary.Add(aspectsConfigContainer.AspectConfig, (byte) this.networkAspectsConfigs.Count);
          this.networkAspectsConfigs.Add(aspectsConfigContainer.AspectConfig);
        }
      }
    }

    private void CreateNotNetworkAspects()
    {
      this.CreateNotNetworkAspectsHelper(this.ClientAspectConfigs);
    }

    private void CreateNotNetworkAspectsHelper(List<Aspects.Configs.AspectsConfigContainer> containers)
    {
      foreach (var aspectsConfigContainer in containers)
      {
        if (aspectsConfigContainer.AspectConfig == null)
        {
          Debug.LogError("Try find null aspect config in " + this.GameObjectConfig.name);
          continue;
        }

        Type objectType = aspectsConfigContainer.AspectConfig.ObjectType;
        // The component is added only if one of that type is not already on the GameObject, so
        // repeated calls do not duplicate it.
        if (this.gameObject.GetComponent(objectType) == null)
        {
          this.gameObject.AddComponent(objectType);
        }
      }
    }

    private void RemoveOldAspects()
    {
      // The search includes children, and each result is cast to NetworkBehaviour before it is
      // disabled.
      var existAspects = this.gameObject.GetComponentsInChildren<INetworkAspect>();
      foreach (var existAspect in existAspects)
      {
        if (!this.networkAspects.ContainsKey(existAspect.GetType()))
        {
          (existAspect as NetworkBehaviour).enabled = false;
        }
      }
    }

    #endregion

    //Не удалять засанимит аспекты
    public override void OnStartAuthority()
    {
      // SafeInfoke is called even when no handler is set.
      this.NetworkAuthorityChanged.SafeInfoke(true);
    }

    //Не удалять засанимит аспекты
    public override void OnStopAuthority()
    {
      this.NetworkAuthorityChanged.SafeInfoke(false);
    }

    /// <summary>
    /// First every interface type is registered with null. Then only configs flagged IsStarted put
    /// their instance in place and start it. Example: two implementations of one interface where
    /// only the second is flagged, so the second becomes active and the first stays in
    /// allObjectAspects unstarted.
    /// </summary>
    private void StartAspects()
    {
      foreach (var aspect in this.allObjectAspects.Values)
      {
        if (this.activeAspects.ContainsKey(aspect.InterfaceType))
        {
          continue;
        }

        this.activeAspects.Add(aspect.InterfaceType, null);
      }

      this.StartAspectsHelper(this.AspectConfigs);
      this.StartAspectsHelper(this.ClientAspectConfigs);
    }

    private void StartAspectsHelper(List<Aspects.Configs.AspectsConfigContainer> containers)
    {
      foreach (var aspectsConfigContainer in containers)
      {
        if (aspectsConfigContainer.AspectConfig == null)
        {
          Debug.LogError("Find null aspect config to gameobject: "+ this.name);
          continue;
        }

        if (!aspectsConfigContainer.IsStarted)
        {
          continue;
        }
        Type interfaceType = aspectsConfigContainer.AspectConfig.ObjectInterfaceType;
        Type objectType = aspectsConfigContainer.AspectConfig.ObjectType;
        // Looks up the instance by the config's ObjectType, which assumes Create produced exactly
        // that concrete type; otherwise the indexer throws KeyNotFoundException.
        IAspect objectAspect = this.allObjectAspects[objectType];
        this.activeAspects[interfaceType] = objectAspect;
        this.StartOrStopAspect(objectAspect, true);
      }
    }

    /// <summary>
    /// Releases and disables each active entry, then empties the map, so GetActiveAspect returns
    /// default until the next Initialize.
    /// </summary>
    private void StopAspects()
    {
      foreach (var kv in this.activeAspects)
      {
        this.StartOrStopAspect(kv.Value, false);
      }

      this.activeAspects.Clear();
    }

    private void SwitchActiveAspect(IAspect oldActiveAspect, IAspect newActiveAspect)
    {
      // oldActiveAspect can be null when the interface was never started, because StartAspects
      // stores null. In that case the new aspect is simply stored and started.
      if (oldActiveAspect == null)
      {
        this.activeAspects[newActiveAspect.InterfaceType] = newActiveAspect;
        this.StartOrStopAspect(newActiveAspect, true);
        return;
      }

      // Switching to the aspect that is already active is only logged.
      if (oldActiveAspect.Equals(newActiveAspect))
      {
        Debug.LogSomeMagic($"Switch to already active aspect! oldActiveAspect: {oldActiveAspect} newActiveAspect: {newActiveAspect} ");
        return;
      }

      // Event subscriptions are copied to the new aspect before the old one announces the switch.
      // Without both aspects implementing ISwitchAspectRealization, the switch still happens but
      // without that handover.
      if ((oldActiveAspect is ISwitchAspectRealization) && (newActiveAspect is ISwitchAspectRealization))
      {
        (newActiveAspect as ISwitchAspectRealization).CopyEvents(oldActiveAspect);
        (oldActiveAspect as ISwitchAspectRealization).OnSwitchAspectRealization?.Invoke(newActiveAspect);
      }
      else
      {
        Debug.LogErrorSomeMagic("Can't switch realization!!! Необходимо реализовать через классы BaseSwitchableAspect или NetworkSwitchableAspect");
      }

      // The old aspect is stopped before the new one is stored and started.
      this.StartOrStopAspect(oldActiveAspect, false);
      this.activeAspects[newActiveAspect.InterfaceType] = newActiveAspect;
      this.StartOrStopAspect(newActiveAspect, true);
    }

    #region MONOBEHAVIOUR

    [UsedImplicitly]
    private void Update()
    {
      // Ticks the fader once per frame while the component is enabled.
      this.VisualRootTransform?.Fader?.Update(false);
    }

    /// <summary>
    /// Stopping releases the aspect and then disables it; starting enables it and then calls
    /// StartAspect. Exceptions are logged, so one failing aspect does not abort the loop that
    /// called this.
    /// </summary>
    private void StartOrStopAspect(IAspect aspect, bool start = true)
    {
      try
      {
        if (!start)
        {
          aspect.Release();
        }

        MonoBehaviour monoAspect = (aspect as MonoBehaviour);

        // Unity's bool conversion is false for non-MonoBehaviour aspects and for destroyed
        // components alike.
        if (monoAspect)
        {
          monoAspect.enabled = start;
        }

        if (start)
        {
          aspect.StartAspect();
          // On the first Initialize this flag is still false, so AllAspectsStarted comes from
          // InvokeAllAspectsLoaded instead. For later switches it is called at once.
          if (this.isInitialized)
            aspect.AllAspectsStarted();
        }
        
      }
      catch (Exception ex)
      {
        Debug.LogErrorSomeMagic($"Ошибка в аспекте. обьект: {this.gameObject.name} ошибка:\n" + "  " +
                                ex);
      }
    }

    #region Связка с визуалом



    /// <summary>
    /// Reverse of the network index. It returns 255 as the not-found value.
    /// </summary>
    private byte GetNetworkAspectConfigIndex(AspectConfig config)
    {
      if (this.networkAspectsConfigsDictionary.ContainsKey(config))
      {
        return this.networkAspectsConfigsDictionary[config];
      }

      Debug.LogError("Return 255. Don't find aspect by name: " + config.name);
      return byte.MaxValue;
    }

    #endregion

    #region Работа с мониторами условий

    /// <summary>
    /// Monitors added here are cleared on every InitializeAspects and in OnDestroyIGameObject.
    /// </summary>
    public void AddConditionMonitorAction(IConditionMonitor conditionMonitor, IAction action, bool status, bool oneUse)
    {
      this.serviceConditionsMonitor.AddMonitor(conditionMonitor, action, status, oneUse);
    }

    public void AddConditionMonitorActions(IConditionMonitor conditionMonitor, List<IAction> actions, bool status, bool oneUse)
    {
      foreach (var action in actions)
      {
        this.serviceConditionsMonitor.AddMonitor(conditionMonitor, action, status, oneUse);
      }
    }

    public void RemoveConditionMonitor(IConditionMonitor conditionMonitor)
    {
      this.serviceConditionsMonitor.RemoveMonitor(conditionMonitor);
    }

    /// <summary>
    /// Null entries are interfaces whose implementations were never started, so they are skipped.
    /// </summary>
    private void InvokeAllAspectsLoaded()
    {
      foreach (var aspect in this.activeAspects.Values)
      {
        if (aspect == null)
        {
          continue;
        }

        aspect.AllAspectsStarted();
      }
    }

    #endregion

    /// <summary>
    /// Called when the script instance is being loaded.
    /// </summary>
    [UsedImplicitly]
    private void Awake()
    {
      // The identity is cached once; when it is missing, only an error is logged.
      this.NetworkIdentity = this.GetComponent<NetworkIdentity>();
      if (this.NetworkIdentity == null)
      {
        Debug.LogError("Critical error. Don't find network identity component");
        return;
      }
    }

    /// <summary>
    /// Start processes only "fake" objects, and deactivate they.
    /// </summary>
    [UsedImplicitly]
    private void Start()
    {
      // Deactivates an object that is still marked destroyed and was never initialised.
      if (this.IsDestroyed && !this.isInitialized)
      {
        this.gameObject.SetActive(false);
        return;
      }
    }

    /// <summary>
    /// Синхронизация включения определенного аспекта со всеми объектами, которые находятся в определенном промежутке лобби - например в зоне видимости
    /// </summary>
    /// <param name="aspectIndex"></param>
    [ClientRpc, UsedImplicitly]
    private void RpcSyncActiveAspect(byte aspectIndex)
    {
      // The index refers to networkAspectsConfigs, so it is checked against that list's count
      // before use.
      if (aspectIndex >= this.networkAspectsConfigs.Count)
      {
        Debug.LogError("Don't find aspect config by index: " + aspectIndex);
        return;
      }

      var configAspect = this.networkAspectsConfigs[aspectIndex];
      Type interfaceType = configAspect.ObjectInterfaceType;
      Type objectType = configAspect.ObjectType;

      if (!this.activeAspects.ContainsKey(interfaceType))
      {
        Debug.LogError("Don't find aspect interface!");
        return;
      }

      if (!this.allObjectAspects.ContainsKey(objectType))
      {
        Debug.LogError("Don't find aspect type in network objects!");
        return;
      }

      IAspect oldActiveAspect = this.activeAspects[interfaceType];
      IAspect newActiveAspect = this.allObjectAspects[objectType];

      this.SwitchActiveAspect(oldActiveAspect, newActiveAspect);
    }

    /// <summary>
    /// The initial state is read in a fixed order: destroyed flag, net id, config id, user id,
    /// position and rotation. Non-initial updates are ignored.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool isInitialState)
    {
      if (isInitialState)
      {
        bool isDestroyed = reader.ReadBoolean();
         this.netId = reader.ReadUInt32();
        int cfgId = reader.ReadInt32();
        this.UserId = reader.ReadInt16();
        Vector3 pos = reader.ReadVector3();
        Vector3 rot = reader.ReadVector3();

        // For a destroyed object the config is filled in from the config id if missing. A live
        // object is released; an already destroyed one is just deactivated.
        if (isDestroyed)
        {
          if (this.GameObjectConfig == null)
          {
            //Засетить конфиг если это реконект!
            this.SetConfig(SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(cfgId));
          }

          if (!this.IsDestroyed)
          {
            this.ReleaseCache();
          }
          else
          {
            this.gameObject.SetActive(false);
          }
        }

        // An already initialised object is only logged, and the received position and rotation are
        // not applied.
        if (this.isInitialized)
        {
          #region Реконект

          Debug.Log("<!> Похоже на реконект для обьекта: " + this.name + " netId: " + this.netId);

          #endregion
        }
        else
        {
          // A new object is placed, activated unless destroyed, and initialised with the config
          // found by id. SetConfig keeps any config already set, so that lookup only affects the
          // name and the argument.
          this.transform.position = pos;
          this.transform.localEulerAngles = rot;

          if (!isDestroyed)
          {
            this.InitializeCache();
          }

          var cfg = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(cfgId);
          if (!this.gameObjectType.Equals(GameObjectType.SceneObject))
          {
            this.gameObject.name = cfg.name;
          }

          // Failures in Initialize are logged so that a destroyed object still reaches the release
          // below.
          try
          {
            //Reinitialize object aspects
            this.Initialize(cfg);
          }
          catch (Exception ex)
          {
            Debug.LogErrorSomeMagic(ex);
          }

          // A destroyed object is initialised first so that its aspects exist, then released,
          // which leaves it deactivated in the cache.
          if (isDestroyed)
          {
            this.ReleaseCache();
          }
        }
      }
    }

    /// <summary>
    /// Clears the destroyed flag before the ProxyObject read so that a proxy can still be created.
    /// </summary>
    private void OnCreateIGameObject()
    {
      this.IsDestroyed = false;
      ObjectsContainer.AddGameObject(this.ProxyObject);
    }

    /// <summary>
    /// The proxy is unregistered before the flag is set and handlers run. Handler exceptions are
    /// logged, and the condition monitors are cleared afterwards.
    /// </summary>
    private void OnDestroyIGameObject()
    {
      ObjectsContainer.RemoveGameObject(this.ProxyObject);
      this.IsDestroyed = true;

      try
      {
        this.OnDestroy?.Invoke(this.ProxyObject);
      }
      catch (Exception ex)
      {
        Debug.LogError("Проблема на " + nameof(OnDestroy) + ": " + ex);
      }

      this.serviceConditionsMonitor.Clear();
    }
    #endregion

    #region STANDART OVERRIDES

    /// <summary>
    /// An instance equals both itself and its current proxy.
    /// </summary>
    public bool Equals(IGameObject other)
    {
      return ReferenceEquals(other, this) || ReferenceEquals(other, this.proxyObject);
    }

    public bool Equals(INetworkGameObject other)
    {
      return ReferenceEquals(other, this) || ReferenceEquals(other, this.proxyObject);
    }

    /// <summary>
    /// Objects that are not IGameObject are never equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      var gameObject = obj as IGameObject;
      if (gameObject == null)
      {
        return false;
      }

      return this.Equals(gameObject);
    }

    /// <summary>
    /// With a proxy, the hash is the proxy's, so this object and its proxy hash alike, consistent
    /// with Equals. Without one it falls back to the base hash, so the value differs before and
    /// after the proxy exists.
    /// </summary>
    public override int GetHashCode()
    {
      if (this.proxyObject == null)
      {
        Debug.LogError("Взятие хэшкода обьекта, когда у него нету прокси. Быть может это проблемное место? обьект: " + this.name);
        return base.GetHashCode();
      }

      if (ReferenceEquals(this, this.proxyObject))
        return base.GetHashCode();

      return this.proxyObject.GetHashCode();
    }

    #endregion

    #region Morphing

    public void SetMorphStack(Stack<MorphingObject> stack, float startMorphingTime, float morphingTime)
    {
    }

    /// <summary>
    /// Morph and get result with IGameObject interface
    /// </summary>
    /// <param name="to">Morph configuration</param>
    /// <param name="time">Time for morphing</param>
    /// <param name="morphOption">MorphOption for type morphing (<see cref="MorphOption"/> information)</param>
    /// <returns></returns>
    public IGameObject Morph(GameObjectConfig to, float time, MorphOption morphOption)
    {
      return null;
    }

    /// <summary>
    /// Deactivate morphing for current gameObject
    /// </summary>
    /// <returns></returns>
    public IGameObject DeMorph()
    {
      return this;
    }

    /// <summary>
    /// Have we already been morphed?
    /// </summary>
    /// <returns></returns>
    public bool IsMorphingStackNotEmpty()
    {
      return false;
    }

    private IGameObject DeMorph(Stack<MorphingObject> stack)
    {
      return null;
    }

    #region NetworkMorphSolve

    /// <summary>
    /// Forwards the flag from the server to OnPreMorph subscribers.
    /// </summary>
    [ClientRpc]
    private void RpcOnPreMorph(bool preMorph)
    {
      this.OnPreMorph?.Invoke(preMorph);
    }

    /// <summary>
    /// The target is resolved by net id in the objects container; if it is not found, the event is
    /// not raised.
    /// </summary>
    [ClientRpc]
    private void RpcOnMorphedTo(uint toObjectId, bool isBack)
    {
      IGameObject toObject = ObjectsContainer.GetObject(toObjectId);
      if (toObject != null)
      {
        this.OnMorphedTo?.Invoke(toObject, isBack);
      }
    }
    #endregion
    #endregion

    #region Network

    /// <summary>
    /// Each static handler reads the arguments from the reader in the RPC's parameter order and
    /// calls the RPC only while the client is active.
    /// </summary>
    protected static void InvokeRpcRpcInitializeCache(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcInitializeCache called on server.");
        return;
      }
      ((NetworkObject)obj).RpcInitializeCache(reader.ReadVector3(), reader.ReadVector3());
    }

    protected static void InvokeRpcRpcReleaseCache(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcReleaseCache called on server.");
        return;
      }
      ((NetworkObject)obj).RpcReleaseCache(reader.ReadVector3(), reader.ReadVector3());
    }

    protected static void InvokeRpcRpcInitialize(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcInitialize called on server.");
        return;
      }
      ((NetworkObject)obj).RpcInitialize();
    }

    protected static void InvokeRpcRpcSyncUserId(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcSyncUserId called on server.");
        return;
      }
      ((NetworkObject)obj).RpcSyncUserId((short)reader.ReadPackedUInt32());
    }

    protected static void InvokeRpcRpcSyncActiveAspect(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcSyncActiveAspect called on server.");
        return;
      }
      ((NetworkObject)obj).RpcSyncActiveAspect((byte)reader.ReadPackedUInt32());
    }

    protected static void InvokeRpcRpcOnPreMorph(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcOnPreMorph called on server.");
        return;
      }
      ((NetworkObject)obj).RpcOnPreMorph(reader.ReadBoolean());
    }

    protected static void InvokeRpcRpcOnMorphedTo(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcOnMorphedTo called on server.");
        return;
      }
      ((NetworkObject)obj).RpcOnMorphedTo(reader.ReadPackedUInt32(), reader.ReadBoolean());
    }

    /// <summary>
    /// Each id pairs with one handler in the static constructor; UNet dispatches incoming RPC
    /// messages of this class by that id.
    /// </summary>
    static int kRpcRpcInitializeCache = 917373434;
    static int kRpcRpcReleaseCache = 2142070272;
    static int kRpcRpcInitialize = -212457924;
    static int kRpcRpcSyncUserId = 608757365;
    static int kRpcRpcSyncActiveAspect = -683960105;
    static int kRpcRpcOnPreMorph = -227451359;
    static int kRpcRpcOnMorphedTo = -200670002;
    /// <summary>
    /// Runs once before the type is first used and registers every RPC handler under its id. It
    /// then registers the class name with NetworkCRC.
    /// </summary>
    static NetworkObject()
    {
      NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkObject), kRpcRpcInitializeCache, InvokeRpcRpcInitializeCache);
      NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkObject), kRpcRpcReleaseCache, InvokeRpcRpcReleaseCache);
      NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkObject), kRpcRpcInitialize, InvokeRpcRpcInitialize);
      NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkObject), kRpcRpcSyncUserId, InvokeRpcRpcSyncUserId);
      NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkObject), kRpcRpcSyncActiveAspect, InvokeRpcRpcSyncActiveAspect);
      NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkObject), kRpcRpcOnPreMorph, InvokeRpcRpcOnPreMorph);
      NetworkBehaviour.RegisterRpcDelegate(typeof(NetworkObject), kRpcRpcOnMorphedTo, InvokeRpcRpcOnMorphedTo);
      NetworkCRC.RegisterBehaviour("NetworkObject", 0);
    }

    #endregion Network
  }
}
