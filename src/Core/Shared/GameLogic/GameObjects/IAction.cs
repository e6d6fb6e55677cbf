/*
 * A single operation that runs with a ProcessContext through Use.
 */
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
	public interface IAction
	{
		void Use(ProcessContext processContext);
	}
}
