/*
 * Defines the vision-range settings for a blinding affector and the BlindingAffector that
 * CreateAffector builds from them. The affector passes its config to the
 * BaseAffector<BlindingAffectorConfig> constructor. It overrides the CustomStart, CustomUpdate and
 * CustomDispose hooks declared by that base.
 */
using Core.Shared.ComplexValue;
using UnityEngine;


namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "BlindingAffector", menuName = "Configs/AffectorsConfigs/Other/BlindingAffector")]
	[System.Serializable]
	public class BlindingAffectorConfig : AffectorConfig
	{
		/// <summary>
		/// BaseValue starts at 1. Per the labels, NumberModificaionType below picks how this value
		/// modifies the vision range.
		/// </summary>
		[SerializeField]
		[Core.Shared.GameLogic.Aspects.SerializeFieldName("VisionRangeData", "модификатор ранги нашего вижена ранга нашего вижена")]
		public ComplexFloatData VisionRangeData = new ComplexFloatData {BaseValue = 1};
		[SerializeField]
		[Core.Shared.GameLogic.Aspects.SerializeFieldName("NumberModificaionType", "тип нашего модификатора")]
		public NumberModificaionType NumberModificaionType;

		protected override IAffector CreateAffector(IGameObject owner)
		{
			return new BlindingAffector(this);
		}
	}

    /// <summary>
    /// Only the config passed to the constructor reaches the base type; the owner is never given to
    /// this affector.
    /// </summary>
    public class BlindingAffector : BaseAffector<BlindingAffectorConfig>
    {
        private FloatModificator increaseModificator;
        public ComplexFloatValue visionRangeModificator = new ComplexFloatValue(1);
        
        public BlindingAffector(BlindingAffectorConfig config) : base(config)
        {
        }

        protected override void CustomStart()
        {
        }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
            
        }
    }
}
