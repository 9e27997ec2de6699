/*
 * Keeps the observed match's players in a dictionary keyed by nickname and applies incoming
 * updates to them. Initialize fills the dictionary from a list and sets each entry's status from
 * its character's dead flag. The update methods then find an entry by nickname and change it in
 * place, ignoring empty input and unknown names. GetInfosInField filters the entries by their
 * current field type.
 */
using BlackSurvival.Model;
using System.Collections.Generic;

public class ObservePlayerInfos
{
    /// <summary>
    /// Keyed by fieldCharacter.userNickname. The constructor creates it, and Initialize creates it
    /// again if it is null.
    /// </summary>
    private Dictionary<string, ObservePlayerInfo> players;

    public ObservePlayerInfos()
    {
        players = new Dictionary<string, ObservePlayerInfo>();
    }

    /// <summary>
    /// Null entries in infos are skipped. Entries are added, not replaced, so calling Initialize
    /// twice with the same players, or passing a list that holds two players with the same
    /// nickname, makes Dictionary.Add throw.
    /// </summary>
    public void Initialize(List<ObservePlayerInfo> infos)
    {
        if (this.players == null)
        {
            this.players = new Dictionary<string, ObservePlayerInfo>();
        }

        if (infos == null || infos.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i] == null)
            {
                continue;
            }

            var player_info = infos[i];

            // The status comes from the ability flag: isDead true gives DEAD and anything else
            // gives NORMAL, overwriting whatever the incoming entry held.
            if (player_info.fieldCharacter.characterAbility.isDead)
            {
                player_info.playerStatus = CharacterStatus.DEAD;
            }
            else
            {
                player_info.playerStatus = CharacterStatus.NORMAL;
            }

            this.players.Add(infos[i].fieldCharacter.userNickname, player_info);
        }
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so callers such as ObserverContext read and change
    /// entries through it.
    /// </summary>
    public Dictionary<string, ObservePlayerInfo> Players
    {
        get
        {
            return this.players;
        }
    }

    /// <summary>
    /// Returns null for an empty name, an empty dictionary or an unknown nickname, so callers must
    /// check the result for null.
    /// </summary>
    public ObservePlayerInfo GetPlayerInfo(string userName)
    {
        if (string.IsNullOrEmpty(userName))
        {
            return null;
        }

        if (this.players == null || this.players.Count <= 0)
        {
            return null;
        }

        ObservePlayerInfo info;
        return this.players.TryGetValue(userName, out info) ? info : null;
    }

    /// <summary>
    /// Matches on fieldCharacter.userNickname. A character whose nickname Initialize did not
    /// register is ignored rather than added.
    /// </summary>
    public void UpdatePlayer(FieldCharacter fieldCharacter)
    {
        if (this.players == null || this.players.Count <= 0)
        {
            return;
        }

        if (fieldCharacter == null || string.IsNullOrEmpty(fieldCharacter.userNickname))
        {
            return;
        }

        if (this.players.ContainsKey(fieldCharacter.userNickname))
        {
            this.players[fieldCharacter.userNickname].UpdateFieldCharacter(fieldCharacter);
        }
    }

    public void UpdatePlayerStatus(string userNick, CharacterAbility characterAbility)
    {
        if (this.players == null || this.players.Count <= 0)
        {
            return;
        }

        if (characterAbility == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(userNick))
        {
            return;
        }

        if (this.players.ContainsKey(userNick))
        {
            this.players[userNick].UpdateStatus(characterAbility);
        }
    }

    /// <summary>
    /// A fieldType of 0 is treated as no field and ignored, so this method never sets an entry's
    /// currentFieldType to 0.
    /// </summary>
    public void UpdateField(string target, int fieldType)
    {
        if (this.players == null || this.players.Count <= 0)
        {
            return;
        }

        if (string.IsNullOrEmpty(target) || fieldType == 0)
        {
            return;
        }

        if (this.players.ContainsKey(target))
        {
            this.players[target].currentFieldType = fieldType;
        }
    }

    /// <summary>
    /// Builds a new list on each call and returns it empty, not null, when nothing matches.
    /// Example: with two players at currentFieldType 3 and one at 5, fieldType 3 gives a two-entry
    /// list.
    /// </summary>
    public List<ObservePlayerInfo> GetInfosInField(int fieldType)
    {
        List<ObservePlayerInfo> infos = new List<ObservePlayerInfo>();
        foreach (var player in this.players.Values)
        {
            if (player.currentFieldType.Equals(fieldType))
            {
                infos.Add(player);
            }
        }

        return infos;
    }
}
