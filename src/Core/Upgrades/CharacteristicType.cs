/*
 * Upgradable characteristics numbered 0 to 16 with no gaps: base stats are 0 to 4, reinforcements
 * 5 to 10, towers 11 to 15, and NotSetted is 16. A default value is therefore Health, not
 * NotSetted.
 */
namespace Core.Upgrades
{
    public enum CharacteristicType
    {
        Health = 0,
        Speed = 1,
        Damage = 2,
        Ultimate = 3,
        Rage = 4,
        
        ReinforcementSupport = 5,
        ReinforcementAttackAutomatic = 6,
        ReinforcementAttackMortar = 7,
        ReinforcementAttackSaboteur = 8,
        ReinforcementAttackSpecialForces = 9,
        ReinforcementSupportHeal = 10,
        
        TowerGround = 11,
        TowerAir = 12,
        TowerTesla = 13,
        TowerRocket = 14,
        TowerFlamethrower = 15,
        
        NotSetted = 16,
	}
}
