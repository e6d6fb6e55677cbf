/*
 * Serializable characters panel modes: lobby view or granting a new character.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public enum CharactersPanelState
    {
        InLobby = 0,
        GrantNewCharacter = 1,
    }
}
