/*
 * Builds and parses minimap action messages of the form area id, hyphen, sender player id.
 */
using Core;

namespace Assets.Scripts.UI.MiniMap.ActionArea
{
    public class ActionAreaMessageHelper
    {
        private const char Delimiter = '-';

        public string GenerateMessageOnClickOnActionArea(int actionAreaId, string senderPlayerId)
        {
            return actionAreaId + Delimiter.ToString() + senderPlayerId;
        }

        public int GetAreaId(string message)
        {
            Debug.LogError("REMOVEDDD");
            // Only the text before the first hyphen is parsed: '12-abc' gives 12, while a negative
            // id such as '-3-abc' leaves an empty first part and int.Parse throws.
            return int.Parse(message.Split(Delimiter)[0]);
        }
    }
}
