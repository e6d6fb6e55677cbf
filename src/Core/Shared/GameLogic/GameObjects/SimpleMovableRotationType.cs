/*
 * Rotation modes for simple movement; NONE is 0, so it is the default.
 */
namespace Core.Shared.GameLogic.GameObjects
{
	public enum SimpleMovableRotationType
	{
		NONE,
		CONSTANT = 5,
		RANDOM_CONSTANT,
		BY_DIRECTION_STATIC = 10
	}
}
