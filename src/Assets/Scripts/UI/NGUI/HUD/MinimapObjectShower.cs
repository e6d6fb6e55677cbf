/*
 * Gives a scene object a minimap category through inspector fields, and at start makes sure it
 * carries a BattleType component with that category. Start adds and initializes a BattleType only
 * when none is attached. The hand-over between the two types is a plain cast, which works because
 * the enum values here match BattleType.Type numerically.
 */
namespace Assets.Scripts.UI.NGUI.HUD
{
    using UnityEngine;
    
    
    public class MinimapObjectShower : MonoBehaviour
    {
        
        public MinimapObjectShower.minimapObjetType type;
        
        public string predefinedSprite;
        
        public int spriteDepth;
        
        public Vector2 offcet;
        
        public bool resizeToBounds;
        
        public bool clampPosition = true;

        [HideInInspector]
        public bool updatePosition = true;
        
        public bool useFogOfWar = true;

        private Color allyColor = Color.green;
        private Color enemyColor = Color.red;
        
        /// <summary>
        /// Values step by ten and equal the BattleType.Type values from None through Camera, so
        /// casting keeps the meaning. New entries need the same number in both enums.
        /// </summary>
        public enum minimapObjetType
        {
            none = 0,
            player = 10,
            monster = 20,
            tower = 30,
            reinforcement = 40,
            boss = 50,
            capturePoint = 60,
            bridge = 70,
            wall = 80,
            camera = 90,
        }

        private void Start()
        {
            // An existing BattleType is left unchanged and never gets this type. Only a freshly
            // added one is initialized, e.g. tower (30) becomes BattleType.Type.Tower (30).
            // Because Initialize runs before the new component's Start, that Start is what raises
            // BattleType.OnStart.
            var battleAspect = this.GetComponent<BattleType>();
            if (battleAspect == null)
            {
                battleAspect = this.gameObject.AddComponent<BattleType>();
                battleAspect.Initialize((BattleType.Type) this.type);
            }
        }
        
        private void UpdateColor(int teamId)
        {
            
        }

        private void OnEnable()
        {
            Debug.LogError("REMOVED THIS CLASS");
        }

        private void OnDisable()
        {
            Debug.LogError("REMOVED THIS CLASS");
        }
        
        
        
        public bool SpriteUpdate()
        {
            return false;
        }
        
        private void OnDestroy()
        {
        }
    }
}
