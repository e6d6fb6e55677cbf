/*
 * Byte-backed fire phases, numbered 0 to 7 in declaration order.
 */
namespace Core.Shared.GameLogic.Aspects.FireAspects
{
	public enum FirePhase : byte
	{
		StartFire = 0,
		StopFire = 1,	
        StartReloading = 2,
        Idle = 3,
        FinishReloading = 4,
        Shoot = 5,  
        StartAttack = 6,
        BreakReloading = 7
	}
}
