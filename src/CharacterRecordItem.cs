/**
 *	캐릭터 탭 > 캐릭터 리스트 > 캐릭터 리스트 아이템
 */
using Valvador;
using UnityEngine;
using BlackSurvival.Model;

/// <summary>
/// List row that shows a character's portrait, name, ranked play count, and ranked win count with
/// its win rate.
/// </summary>
public class CharacterRecordItem : MonoBehaviour
{
    private UITexture portrait;
    private UILabel characterName;
    private UILabel play;
    private UILabel win;

    /// <summary>
    /// Children are found by path once here, so SetCharacterRecordItem works only after Awake has
    /// run.
    /// </summary>
    private void Awake()
    {
        portrait = GameUtil.Bind<UITexture>(transform, "Image");
        characterName = GameUtil.Bind<UILabel>(transform, "NameLabel");
        play = GameUtil.Bind<UILabel>(transform, "PlayLabel/Label");
        win = GameUtil.Bind<UILabel>(transform, "WinLabel/Label");
    }

    // 캐릭터 전적 세팅
    public void SetCharacterRecordItem(Character character)
    {
        float winningRate = 0;

        portrait.mainTexture = GameDB.character.GetProfileSprite(character.activeCharacterSkinType);
        characterName.text = GameDB.character.GetCharacterName(character.characterClass);

        // The win rate stays 0 unless both counts are nonzero, which avoids dividing by zero.
        // Example: 3 wins in 12 plays gives 3 / 12 * 100 = 25, shown as 25% by the F0 format with
        // no decimals.
        if (character.rankWinCount != 0 && character.rankPlayCount != 0)
        {
            winningRate = (float)character.rankWinCount / (float)character.rankPlayCount * 100;
        }

        play.text = LocalizationDB.StringFormat("{0}회", character.rankPlayCount);
        win.text = LocalizationDB.StringFormat("우승 {0}회({1:F0}%)", character.rankWinCount, winningRate);
    }


}
