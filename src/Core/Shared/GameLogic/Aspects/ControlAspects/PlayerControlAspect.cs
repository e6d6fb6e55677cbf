/*
 * Turns the local player's joystick and UI button input into network commands for the owning
 * object. When the object gains authority, it points the camera at the active unit and links that
 * unit's gun-change event to the weapon and ammo UI. Losing authority or losing the unit removes
 * those links again. In each Update, while authority is held and the unit is not stunned, fire and
 * movement directions are throttled and sent to the server, and LateUpdate sends a position from
 * the unit's movement history. Button presses become gun selection or skill casts, and
 * reinforcements and towers are cast as named skills that carry data. Each Call wrapper writes its
 * arguments into a NetworkWriter and sends them as a command.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures.Skills;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.Aspects.Util;
using Core.Shared.GameLogic.Aspects.Visual;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using JetBrains.Annotations;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;
using SlotsType = Core.UI.SlotsElements.SlotsButtonsType;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    /// <summary>
    /// The attribute lists both units and user objects as owners, and the code below treats
    /// GetActiveUnit as possibly null, checking it with ?. before use.
    /// </summary>
    [NetworkAspectProcessor(GameObjectType.Unit, GameObjectType.UserObject)]
    public class PlayerControlAspect : BaseControlAspect
    {
        /// <summary>
        /// Last fire and movement directions sent to the server; each check compares against them
        /// so an unchanged direction is not sent again.
        /// </summary>
        private Vector3 previousFiringDirection;
        private Vector3 previousMovementDirection;


        #region Private Fields

        /// <summary>
        /// Period in seconds for both UpdateTimeout instances created in StartAspect; with it a
        /// steady movement direction is still resent every 0.5 s.
        /// </summary>
        public const float MOVE_INPUT_SYNCH_TYMEOUT = 0.5f;
        /// <summary>
        /// Upper bound for ForServerHistoryBuffer.Recency in UpdateClientMoveHistory; above 5 no
        /// position is sent.
        /// </summary>
        private const float CLIENT_POSITION_MAX_TIME_DELTA = 5f;
        
        private float movementDirectionSyncInterval;
        /// <summary>
        /// Countdown in seconds for fire direction checks; once it drops below zero,
        /// ProcessFiringControl resets it to 0.05 and compares directions.
        /// </summary>
        private float fireDirectionSyncInterval;
        
        /// <summary>
        /// Cached in StartAspect; Update, LateUpdate and OnUnitsAspectsInitialized read
        /// hasAuthority from it.
        /// </summary>
        private NetworkIdentity networkIdentity;
        private bool initStaticTime;

        #endregion

        #region Reference Fields

        /// <summary>
        /// Created once in the constructor and reused, so SubscribeEvents and UnsubscribeEvents can
        /// rebind the same wrappers to new joysticks.
        /// </summary>
        private JoysticReference AttackJoystic;
        private JoysticReference MoveJoystic;

        #endregion

        #region Constructors

        public PlayerControlAspect()
        {
            previousMovementDirection = Vector3.zero;
            previousFiringDirection = Vector3.zero;
            
            AttackJoystic = new JoysticReference();
            MoveJoystic = new JoysticReference();
        }

        #endregion

        #region Meta Properties

        /// <summary>
        /// Looked up through GetConfig on every access rather than cached.
        /// </summary>
        private PlayerControlAspectConfig Config
        {
            get { return GetConfig<PlayerControlAspectConfig>(); }
        }

        #endregion

        #region Movement Properties

        /// <summary>
        /// Last direction from the move joystick, set back to Vector3.zero when movement stops;
        /// ProcessMovementControl sends it in encoded XZ form.
        /// </summary>
        protected Vector3 movementDirection { get; set; }

        #endregion

        #region IGameAspect members

        /// <summary>
        /// The timeouts must exist before Update runs ProcessMovementControl. The handler is
        /// attached before the authority check so a later change is not missed, and if authority is
        /// already held no change event will report it, so OnChangeAuthority(true) is called
        /// directly.
        /// </summary>
        public override void StartAspect()
        {
            base.StartAspect();
            initStaticTime = false;
            moveInpuSendTimeout = new UpdateTimeout(MOVE_INPUT_SYNCH_TYMEOUT);
            clientPositionSendTimeout = new UpdateTimeout(MOVE_INPUT_SYNCH_TYMEOUT);
            
            Owner.Cast<INetworkGameObject>().NetworkAuthorityChanged += OnChangeAuthority;
            networkIdentity = Owner.Cast<INetworkGameObject>().NetworkIdentity;
            if (networkIdentity == null || !networkIdentity.hasAuthority)
                return;
            
            OnChangeAuthority(true);
        }

        /// <summary>
        /// Runs the joystick handler again with the stored direction, so OnChangeMovementDirection
        /// listeners and the fire facing are updated without new input.
        /// </summary>
        public override void ResubmitMovementDirection()
        {
            CalculateWorldCoordinateMovementDirection(movementDirection);
        }

        /// <summary>
        /// Binds joysticks to fire and movement handlers and every button group to its action;
        /// UnsubscribeEvents undoes each binding in the same grouping.
        /// </summary>
        protected override void SubscribeEvents()
        {            
            AttackJoystic.Subscribe(JoysticksType.AttackJoystick,
                OnDownAttackJoystic, 
                OnUpAttackJoystic,
                OnMoveAttackJoystic);
            
            MoveJoystic.Subscribe(JoysticksType.MovementJoystick,
                OnBeginMovementMethod,
                OnStopMovementMethod,
                CalculateWorldCoordinateMovementDirection);
            
            SubscribeOnGunButtons();
            SubscribeOnReinforcementsButtons();
            SubscribeOnTowersButtons();
            SubscribeOnAbilitiesButtons();
            SubscribeOnUltimateButtons();
            SubscribeOnConsumablesButtons();
        }

        /// <summary>
        /// OnUIChanged calls this before SubscribeEvents, so rebinding after a UI change does not
        /// leave handlers attached twice.
        /// </summary>
        protected override void UnsubscribeEvents()
        {
            AttackJoystic.Unsubscribe();
            MoveJoystic.Unsubscribe();
            
            UnsubscribeOnGunButtons();
            UnsubscribeOnReinforcementsButtons();
            UnsubscribeOnTowersButtons();
            UnsubscribeOnAbilitiesButtons();
            UnsubscribeOnUltimateButtons();
            UnsubscribeOnConsumablesButtons();
        }

        /// <summary>
        /// Undoes the subscriptions made in StartAspect and AllAspectsStarted and removes the team
        /// and gun-change handlers.
        /// </summary>
        public override void Release()
        {
            base.Release();
            Owner.Cast<INetworkGameObject>().NetworkAuthorityChanged -= OnChangeAuthority;
            OnNotHasAuthorityMethods();
            Owner.GetActiveAspect<IUserUIAspect>().OnUIChanged -= OnUIChanged;
            Owner.GetActiveAspect<IUnitRespawnControlAspect>().OnUnitCreated -= OnUnitsAspectsInitialized;
            Owner.GetActiveAspect<IUnitRespawnControlAspect>().OnUnitDestroyed -= OnUnitDestroyed;
        }

        /// <summary>
        /// Hooks the respawn and UI events of sibling aspects; Release removes these same three
        /// handlers.
        /// </summary>
        public override void AllAspectsStarted()
        {
            Owner.GetActiveAspect<IUnitRespawnControlAspect>().OnUnitCreated += OnUnitsAspectsInitialized;
            Owner.GetActiveAspect<IUnitRespawnControlAspect>().OnUnitDestroyed += OnUnitDestroyed;
            Owner.GetActiveAspect<IUserUIAspect>().OnUIChanged += OnUIChanged;
        }

        /// <summary>
        /// Removes handlers before adding them again because C# events keep duplicates; calling
        /// OnHasAuthorityMethods twice would otherwise deliver each gun change to the UI twice.
        /// </summary>
        private void OnUnitsAspectsInitialized()
        {
            OnNotHasAuthorityMethods();
            OnChangeAuthority(networkIdentity.hasAuthority);
        }

        /// <summary>
        /// After a UI change the joysticks and buttons are rebound to the current controls; objects
        /// not belonging to the user skip this.
        /// </summary>
        private void OnUIChanged()
        {
            if (!Owner.BelongsToUser)
                return;
            
            UnsubscribeEvents();
            SubscribeEvents();
        }

        /// <summary>
        /// Treated as losing authority: team and gun-change handlers are removed, the gun ones only
        /// if an active unit with a fire aspect is still found.
        /// </summary>
        private void OnUnitDestroyed()
        {
            OnChangeAuthority(false);
        }

        #endregion

        #region Controll Methods

        /// <summary>
        /// Unity calls this message by name, hence UsedImplicitly. Stun blocks only the sending of
        /// fire and movement data; joystick callbacks still update the stored directions.
        /// </summary>
        [UsedImplicitly]
        protected void Update()
        {
            if (!networkIdentity.hasAuthority)
                return;

            if (!IsUnderStun.CurrentValue)
            {
                ProcessFiringControl();
                ProcessMovementControl();
            }
        }
        
        /// <summary>
        /// LateUpdate runs after every Update in the frame, so the movement history read here
        /// already holds this frame's movement.
        /// </summary>
        [UsedImplicitly]
        protected void LateUpdate()
        {
            if (!networkIdentity.hasAuthority)
                return;

            UpdateClientMoveHistory();
        }
        #endregion

        #region Control group

        private int GetClientKey()
        {
            return Owner.UserId;
        }

        /// <summary>
        /// On a team change, joystick screen positions are recomputed and the camera is retargeted;
        /// with no active unit the target transform is null.
        /// </summary>
        private void OnTeamChange(Team team, IGameObject element)
        {
            AttackJoystic.UpdateScreenCoordinates();
            MoveJoystic.UpdateScreenCoordinates();
            CameraVisualAspect.SetTargetTransform(((IHasTransform)GetActiveUnit())?.transform);
        }

        /// <summary>
        /// Public way to recompute joystick screen positions without touching the camera.
        /// </summary>
        public void ChangeScreenCoordinates()
        {
            AttackJoystic.UpdateScreenCoordinates();
            MoveJoystic.UpdateScreenCoordinates();
        }
        
        private void OnChangeAuthority(bool hasAuthority)
        {
            if (hasAuthority)
               OnHasAuthorityMethods();
            else
                OnNotHasAuthorityMethods();
        }

        /// <summary>
        /// A missing team aspect only skips the team subscription. The gun-change handlers are
        /// added and then invoked once with the current ActiveGun, so the weapon UI and ammo label
        /// match the unit before the first change event.
        /// </summary>
        private void OnHasAuthorityMethods()
        {
            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            
            AttackJoystic.UpdateScreenCoordinates();
            MoveJoystic.UpdateScreenCoordinates();
            CameraVisualAspect.SetTargetTransform(((IHasTransform)GetActiveUnit())?.transform);
            if (teamAspect != null)
                teamAspect.OnTeamChanged += OnTeamChange;

            var unitFireAspect = GetActiveUnit()?.GetActiveAspect<IFireControlAspect>();
            if (unitFireAspect != null)
            {
                unitFireAspect.OnChangeActiveGun += Tutorial.UGUI.UGUIEquipHandler.Instance.EquipmentController.WeaponController.ChangeGunFromServer;
                unitFireAspect.OnChangeActiveGun += Assets.Scripts.UI.Weapons.AmmoLabel.instance.SwitchActionGun;
                Tutorial.UGUI.UGUIEquipHandler.Instance.EquipmentController.WeaponController.ChangeGunFromServer(unitFireAspect.ActiveGun);
                Assets.Scripts.UI.Weapons.AmmoLabel.instance.SwitchActionGun(unitFireAspect.ActiveGun);
            }
        }
        
        /// <summary>
        /// Only event handlers are removed; the camera target and joystick screen positions stay as
        /// they were.
        /// </summary>
        private void OnNotHasAuthorityMethods()
        {
            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
                teamAspect.OnTeamChanged -= OnTeamChange;
            
            var unitFireAspect = GetActiveUnit()?.GetActiveAspect<IFireControlAspect>();
            if(unitFireAspect != null)
            {
                unitFireAspect.OnChangeActiveGun -= Tutorial.UGUI.UGUIEquipHandler.Instance.EquipmentController.WeaponController.ChangeGunFromServer;
                unitFireAspect.OnChangeActiveGun -= Assets.Scripts.UI.Weapons.AmmoLabel.instance.SwitchActionGun;
            }
        }
        #endregion

        #region Equipment

        /// <summary>
        /// Weapon slot presses pass the slot's gun id to OnClickOnGunButton.
        /// </summary>
        private void SubscribeOnGunButtons()
        {
            var buttonsSlots = Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(SlotsType.Weapon);
            buttonsSlots.SubscribeOnDownAction(OnClickOnGunButton);
        }

        private void UnsubscribeOnGunButtons()
        {
            var buttonsSlots = Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(SlotsType.Weapon);
            buttonsSlots.UnsubscribeOnDownAction(OnClickOnGunButton);
        }

        /// <summary>
        /// Ignored when no active fire aspect exists. An index of -1 means the gun was not found
        /// and nothing is sent. The index is cast to byte, so values above 255 wrap. It is stored
        /// locally first, then sent to the server, then the weapon UI is switched from the client
        /// side.
        /// </summary>
        private void OnClickOnGunButton(string gunId)
        {
            var fireAspect = GetActiveUnit()?.GetActiveAspect<IFireControlAspect>();

            if (fireAspect == null)
                return;
            
            int gunIndex = fireAspect?.GetGunIndex(gunId) ?? CalculateGunIndexInEquip(gunId);
            
            if (gunIndex != -1)
            {
                LastSelectedGunIndex = (byte) gunIndex;
                CallCmdSyncSelectedWeapon(LastSelectedGunIndex);
                Tutorial.UGUI.UGUIEquipHandler.Instance.EquipmentController.WeaponController.ChangeGunFromClient(gunId);
            }
        }

        /// <summary>
        /// Command stubs marked with [Command]; the client reaches each through its CallCmd wrapper
        /// in the Network region.
        /// </summary>
        [Command]
        private void CmdSetFireInput(bool state)
        {
        }

        [Command]
        private void CmdSyncFireDirection(Vector3 direction)
        {   
        }

        #endregion

        #region Reinforcement

        /// <summary>
        /// The reinforcement slot's id string is passed straight to BuyReinforcement as the
        /// reinforcement type.
        /// </summary>
        private void SubscribeOnReinforcementsButtons()
        {
            var buttonsSlots = Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(SlotsType.Reinforcements);
            buttonsSlots.SubscribeOnDownAction(BuyReinforcement);
        }

        private void UnsubscribeOnReinforcementsButtons()
        {
            var buttonsSlots = Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(SlotsType.Reinforcements);
            buttonsSlots.UnsubscribeOnDownAction(BuyReinforcement);
        }
        #endregion

        #region Skill

        /// <summary>
        /// Ability, ultimate and consumable buttons all route to OnSkillButtonDown, so their ids
        /// must be skill config ids.
        /// </summary>
        private void SubscribeOnAbilitiesButtons()
        {
            var buttonsSlots = Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(SlotsType.Abilities);
            buttonsSlots.SubscribeOnDownAction(OnSkillButtonDown);
        }

        private void UnsubscribeOnAbilitiesButtons()
        {
            var buttonsSlots = Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(SlotsType.Abilities);
            buttonsSlots.UnsubscribeOnDownAction(OnSkillButtonDown);
        }

        /// <summary>
        /// The ultimate is a single button, not a slot group; Unity object truthiness skips the
        /// subscription when it is null or destroyed.
        /// </summary>
        private void SubscribeOnUltimateButtons()
        {
            var ultimateSlot = Client.Game.UI.SlotsElementsManager.GetUltimateButton();
            if (ultimateSlot)
                ultimateSlot.OnDown += OnSkillButtonDown;
        }

        private void UnsubscribeOnUltimateButtons()
        {
            var ultimateSlot = Client.Game.UI.SlotsElementsManager.GetUltimateButton();
            if (ultimateSlot)
                ultimateSlot.OnDown -= OnSkillButtonDown;
        }

        private void SubscribeOnConsumablesButtons()
        {
            var buttonsSlots = Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(SlotsType.Consumables);
            buttonsSlots.SubscribeOnDownAction(OnSkillButtonDown);
        }

        private void UnsubscribeOnConsumablesButtons()
        {
            var buttonsSlots = Client.Game.UI.SlotsElementsManager.GetButtonsSlotsByType(SlotsType.Consumables);
            buttonsSlots.UnsubscribeOnDownAction(OnSkillButtonDown);
        }

        #endregion
        
        #region Buildable

        /// <summary>
        /// Tower purchases come from the buildable areas controller event, not a button slot; modes
        /// without that controller skip this.
        /// </summary>
        private void SubscribeOnTowersButtons()
        {
            if (Client.Game.Data.ModeData.BuildableAreasController != null)
                Client.Game.Data.ModeData.BuildableAreasController.OnBuyTower += BuyTower;
        }

        private void UnsubscribeOnTowersButtons()
        {
            if (Client.Game.Data.ModeData.BuildableAreasController != null)
                Client.Game.Data.ModeData.BuildableAreasController.OnBuyTower -= BuyTower;
        }
        #endregion
        
        #region Equipment

        /// <summary>
        /// Button casts carry no extra data, so GenerateDictionary receives null.
        /// </summary>
        private void OnSkillButtonDown(string skillId)
        {
            CastSkill(skillId, null);
        }

        /// <summary>
        /// Trace at 60 fps (deltaTime about 0.0167): from 0 the first frame subtracts to about
        /// -0.0167, the next frame resets to 0.05, and then three more frames bring it to about 0
        /// before the next check. So a changed direction is sent roughly every 0.05 s plus a frame.
        /// </summary>
        private void ProcessFiringControl()
        {
            if (fireDirectionSyncInterval >= 0f)
            {
                fireDirectionSyncInterval -= Time.deltaTime;
            }
            else
            {
                fireDirectionSyncInterval = 0.05f;
                if (previousFiringDirection != fireFacingDirection)
                {
                    CallCmdSyncFireDirection(fireFacingDirection);
                    previousFiringDirection = fireFacingDirection;
                }
            }
        }

        /// <summary>
        /// The local flag is set before the command, so local code sees fire input in the same
        /// frame.
        /// </summary>
        private void OnDownAttackJoystic()
        {
            HasFireInput = true;
            CallCmdSetFireInput(true);
        }

        private void OnUpAttackJoystic()
        {
            HasFireInput = false;
            CallCmdSetFireInput(false);
        }

        /// <summary>
        /// Only stored here; ProcessFiringControl sends it on its next check.
        /// </summary>
        private void OnMoveAttackJoystic(Vector3 dir)
        {
            fireFacingDirection = dir;
        }
        
        #endregion

        #region Move control

        /// <summary>
        /// The null fallback to true makes the condition false, so with no active unit or no fire
        /// aspect the fire facing is left alone. Only when the unit is not firing does the fire
        /// facing follow movement.
        /// </summary>
        private void CalculateWorldCoordinateMovementDirection(Vector3 dir)
        {
            movementDirection = dir;
            OnChangeMovementDirection?.Invoke(movementDirection, -1);
            if (!(GetActiveUnit()?.GetActiveAspect<IFireControlAspect>()?.IsFiring ?? true))
                fireFacingDirection = movementDirection;
        }

        private void OnBeginMovementMethod()
        {
            HasMoveInput = true;
            CallCmdSetMoveInput(true);
        }

        /// <summary>
        /// Zero is sent at once, not left to ProcessMovementControl, so the server sees the stop
        /// even before time sync completes. Move input is cleared after that send.
        /// </summary>
        private void OnStopMovementMethod()
        {
            movementDirection = Vector3.zero;
            OnChangeMovementDirection?.Invoke(movementDirection, -1);
            CallCmdSyncMovementDirection(movementDirection.EncodeDirectionVectorXZ(), SynhStatic.Timestamp);
            
            HasMoveInput = false;
            CallCmdSetMoveInput(false);
        }

        /// <summary>
        /// Both are created in StartAspect.
        /// </summary>
        private UpdateTimeout moveInpuSendTimeout;
        private UpdateTimeout clientPositionSendTimeout;

        /// <summary>
        /// Nothing is sent before time sync completes. After that, a send happens when the timeout
        /// elapses or the direction changed, so a held steady direction is repeated every 0.5 s.
        /// </summary>
        private void ProcessMovementControl()
        {
            if (!SynhStatic.TimeSynhronisedComplete)
                return;
            
            if (moveInpuSendTimeout.CheckAndReset() || previousMovementDirection != movementDirection)
            {
                previousMovementDirection = movementDirection;
                CallCmdSyncMovementDirection(movementDirection.EncodeDirectionVectorXZ(), SynhStatic.Timestamp);
            }
        }

        /// <summary>
        /// Vector3.down acts as a marker unlike any recent direction, forcing the next
        /// ProcessMovementControl to send dir, unless dir itself is Vector3.down.
        /// </summary>
        public void ProcessMovementRefresh(Vector3 dir)
        {
            previousMovementDirection = Vector3.down;
            movementDirection = dir;
        }

        /// <summary>
        /// Channel 1 here matches the channel that CallCmdSyncMovementDirection passes to
        /// SendCommandInternal.
        /// </summary>
        [Command(channel = 1)]
        private void CmdSyncMovementDirection(int directionCompresed, float timestamp)
        {
        }
        #endregion

        #region Control methods
        
        [Command]
        private void CmdSetMoveInput(bool state)
        {
        }
        #endregion

        #region Equipment
        
        [Command]
        private void CmdSyncSelectedWeapon(byte gunIndex)
        {
        }
        #endregion
        #region Reinforcement

        /// <summary>
        /// Wraps the type with an empty second field and forwards it to the "BuyReinforcement"
        /// skill.
        /// </summary>
        public void BuyReinforcement(string reinforcementType)
        {
            BuyReinforcementWithData(new BuyableReinforcementSkillData(reinforcementType, string.Empty));
        }
        
        public void BuyReinforcementWithData(BuyableReinforcementSkillData data)
        {
            CastSkill("BuyReinforcement", data);
        }

        #endregion

        #region Towers

        /// <summary>
        /// Arguments go into the data in reverse order: towerId, nodeId, areaId.
        /// </summary>
        public void BuyTower(int areaId, int nodeId, string towerId)
        {
            CastSkill("BuyTower", new BuyableTowersSkillData(towerId, nodeId, areaId));
        }

        #endregion

        #region Skill
        
        public void CastSkillById(string skillId, object data)
        {
            CastSkill(skillId, data);
        }

        /// <summary>
        /// Cast checks, in order: a missing config logs an error; a user object without a
        /// controlled unit cannot cast skills needing one; a known skill that is not ready is
        /// refused. An unknown skill (null) passes through to the command.
        /// </summary>
        protected void CastSkill(string skillId, object data)
        {
            var skillConfig = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(skillId);
            if (skillConfig == null)
            {
                Debug.LogError("Skill config are null!!!");
                return;
            }
            
            if(Owner.GameObjectConfig.GameObjectType == GameObjectType.UserObject && skillConfig.ControlSkillTransaction == GameObjects.CastSkills.CastSkillControlTransaction.ByUserControlledUnit && GetActiveUnit() == null)
            {
                Debug.Log("You want cast skill when user hasn't under controll unit!");
                return;
            }

            var skill = Owner.GetSkill(skillConfig);
            if (skill != null && !skill.IsReady)
            {
                Debug.Log("You want cast skill but it not ready yet. skill: " + skillConfig.PlayFabId);
                return;
            }

            // The server receives the config's numeric index, not the string id, and the data is
            // turned into a dictionary by the config and then into bytes.
            var skillNumber = SharedSingletons.ConfigsContainer.GetConfigNumber(skillConfig);
            CallCmdCastSkill(skillNumber, BinaryFormatHelper.FromDictionaryToByteArray(skillConfig.GenerateDictionary(data)));
        }

        [Command]
        private void CmdCastSkill(int skillNumber, byte[] data)
        {
        }

        #endregion

        #region Client authority position submit

        /// <summary>
        /// Runs only with time sync, a controlled unit and a ClassicMovableAspect; any other
        /// movable aspect sends nothing.
        /// </summary>
        private void UpdateClientMoveHistory()
        {
            if (!SynhStatic.TimeSynhronisedComplete)
                return;
            
            var unit = Owner.GetUserControlledUnit();
            if (unit == null)
                return;
            
            var moveAspect = unit.GetActiveAspect<IMovableAspect>();
            if (moveAspect == null || !(moveAspect is ClassicMovableAspect))
                return;
            var classicMoveAspect = moveAspect as ClassicMovableAspect;
            
            // History older than CLIENT_POSITION_MAX_TIME_DELTA is not sent.
            if(classicMoveAspect.ForServerHistoryBuffer.Recency>CLIENT_POSITION_MAX_TIME_DELTA)
                
                return;
            
            if (classicMoveAspect.ForServerHistoryBuffer.Count > 0 && Client.UnityNetworkController.IsConnected)
            {
                
                // Sends the value of entry 0 with the current synced timestamp, once per
                // LateUpdate while the conditions hold.
                CallCmdClientMoveHistory(classicMoveAspect.ForServerHistoryBuffer[0].Value, SynhStatic.Timestamp);
            }
        }

        [Command(channel = 1)]
        void CmdClientMoveHistory(Vector3 position, float time)
        {            
        }
        #endregion
        
        /// <summary>
        /// Linear search of the current user's equipped guns; the first match wins and -1 means
        /// absent.
        /// </summary>
        private int CalculateGunIndexInEquip(string gunId)
        {
            var equipGuns = Client.Game.Data.Users.GetCurrent().InGameUserModel.GetCurrentEquipment().Guns;
            for (int i = 0; i < equipGuns.Length; i++)
            {
                if (equipGuns[i].GunId.Equals(gunId))
                {
                    return i;
                }
            }

            return -1;
        }

        #region Network

        /// <summary>
        /// Each wrapper writes the same layout: two shorts, 0 then 5, the packed command hash, the
        /// object's netId, then the arguments. The receiver reads the arguments in this order. On a
        /// machine without an active client it logs and sends nothing.
        /// </summary>
        public void CallCmdSetFireInput(bool state)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetFireInput called on server.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdSetFireInput);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.Write(state);
            SendCommandInternal(writer, 0, "CmdSetFireInput");
        }

        /// <summary>
        /// Sent on channel 0, with the whole vector written.
        /// </summary>
        public void CallCmdSyncFireDirection(Vector3 direction)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSyncFireDirection called on server.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdSyncFireDirection);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.Write(direction);
            SendCommandInternal(writer, 0, "CmdSyncFireDirection");
        }

        /// <summary>
        /// Movement direction is sent on channel 1 with its timestamp.
        /// </summary>
        public void CallCmdSyncMovementDirection(int directionCompresed, float timestamp)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSyncMovementDirection called on server.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdSyncMovementDirection);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            // The int is cast to uint for packing, so a negative encoded value is written as a
            // large unsigned number.
            writer.WritePackedUInt32((uint)directionCompresed);
            writer.Write(timestamp);
            SendCommandInternal(writer, 1, "CmdSyncMovementDirection");
        }

        public void CallCmdSetMoveInput(bool state)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSetMoveInput called on server.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdSetMoveInput);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.Write(state);
            SendCommandInternal(writer, 0, "CmdSetMoveInput");
        }

        public void CallCmdSyncSelectedWeapon(byte gunIndex)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSyncSelectedWeapon called on server.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdSyncSelectedWeapon);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            // The byte is widened to uint before packing.
            writer.WritePackedUInt32(gunIndex);
            SendCommandInternal(writer, 0, "CmdSyncSelectedWeapon");
        }

        public void CallCmdCastSkill(int skillNumber, byte[] data)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdCastSkill called on server.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdCastSkill);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)skillNumber);
            // The serialized skill data follows the skill number.
            writer.WriteBytesFull(data);
            SendCommandInternal(writer, 0, "CmdCastSkill");
        }

        /// <summary>
        /// Position and time are sent on channel 1, like the movement direction.
        /// </summary>
        public void CallCmdClientMoveHistory(Vector3 position, float time)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdClientMoveHistory called on server.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)5);
            writer.WritePackedUInt32((uint)kCmdCmdClientMoveHistory);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.Write(position);
            writer.Write(time);
            SendCommandInternal(writer, 1, "CmdClientMoveHistory");
        }

        /// <summary>
        /// Per-command keys written by the wrappers; each must match the key the receiving side
        /// expects for the same command.
        /// </summary>
        static int kCmdCmdSetFireInput = -704065270;
        static int kCmdCmdSyncFireDirection = -1758674244;
        static int kCmdCmdSyncMovementDirection = 1415557538;
        static int kCmdCmdSetMoveInput = 1719493187;
        static int kCmdCmdSyncSelectedWeapon = 242429388;
        static int kCmdCmdCastSkill = 1092150083;
        static int kCmdCmdClientMoveHistory = -1663999253;
        /// <summary>
        /// The static constructor runs once before the type is first used and registers this
        /// behaviour name with NetworkCRC.
        /// </summary>
        static PlayerControlAspect()
        {
            NetworkCRC.RegisterBehaviour("PlayerControlAspect", 0);
        }

        #endregion Network
    }
}
