/*
 * Lists grant levels; CountOfGrantedCharacters yields 0 when grantedOnLevels is null.
 */
namespace Core.PlayFab.Structures
{
    public class CharacterGrantInfo
    {
        public int[] grantedOnLevels;

        public int CountOfGrantedCharacters => grantedOnLevels?.Length ?? 0;
    }
}
