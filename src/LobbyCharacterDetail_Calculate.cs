/*
 * Tracks when each character returns from death, derives its dead or normal status from the local
 * clock, and orders the character list. SetRecoveringTimeForCharacters turns each character's
 * remaining seconds into a time on the local clock. GetToNormalAtTheTime and
 * GetEnterCharacterStatus compare that time with now. InitCharacterList stores the server list,
 * gathers promotions for unowned and trial characters, and sorts the list for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using BlackSurvival.Model;

public partial class LobbyCharacterDetail : Lobby_Panel<LobbyCharacterDetail>
{
    /// <summary>
    /// Maps characterClass to the local time at which the character becomes normal;
    /// DateTime.MinValue means already normal.
    /// </summary>
    Dictionary<int, DateTime> charToNormalAtTheTimeList = null;
    /// <summary>
    /// Rebuilds the dictionary from the current list. Times are fixed relative to the moment of the
    /// call, so it runs after every character fetch.
    /// </summary>
    public void SetRecoveringTimeForCharacters()
    {
        if(null == CharacterList || 0 >= CharacterList.Count)
        {
            ArchLogger.Error("[LobbyCharacterDetail.UpdateCharacterRecoveringTimes] charList is null");
            return;
        }

        // Set Dictionary
        if (null == charToNormalAtTheTimeList)
        {
            charToNormalAtTheTimeList = new Dictionary<int, DateTime>();
        }
        charToNormalAtTheTimeList.Clear();

        // Set recover time
        for (int i = 0; i < CharacterList.Count; ++i)
        {
            var character = CharacterList[i];
            if (CharacterList[i].characterPurchaseType != CharacterPurchaseType.NONE)
            {
                if (0 < character.toNormalRemainSeconds)
                {
                    // Example: 90 remaining seconds stores now plus 90 seconds. Dictionary.Add
                    // throws if two list entries share a characterClass.
                    charToNormalAtTheTimeList.Add(character.characterClass, DateTime.Now + TimeSpan.FromSeconds(character.toNormalRemainSeconds));
                }
                else
                {
                    charToNormalAtTheTimeList.Add(character.characterClass, DateTime.MinValue);
                }
            }
            else
            {
                charToNormalAtTheTimeList.Add(character.characterClass, DateTime.MinValue);
            }
        }
    }

    /// <summary>
    /// Returns DateTime.MinValue, which reads as normal, when the dictionary is empty or lacks the
    /// class.
    /// </summary>
    public DateTime GetToNormalAtTheTime(int characterClass)
    {
        if (null == charToNormalAtTheTimeList || 0 >= charToNormalAtTheTimeList.Count)
        {
            ArchLogger.Error("[LobbyCharacterDetail.GetToNormalAtTheTime] charToNormalAtTheTimeList is null");
            return DateTime.MinValue;
        }

        if (charToNormalAtTheTimeList.ContainsKey(characterClass))
        {
            return charToNormalAtTheTimeList[characterClass];
        }
        else
        {
            ArchLogger.Error("[LobbyCharacterDetail.GetToNormalAtTheTime] There is no key {0}", characterClass);
            return DateTime.MinValue;
        }
    }

    /// <summary>
    /// Dead while the stored time is still ahead. DateTime.MinValue gives a large negative span and
    /// therefore NORMAL. NONE is returned when no times are loaded or the class is unknown, and
    /// callers treat that as not dead.
    /// </summary>
    public CharacterStatus GetEnterCharacterStatus(int characterClass)
    {
        if (null == charToNormalAtTheTimeList)
        {
            ArchLogger.Error("[LobbyCharacterDetail.GetToNormalAtTheTime] charToNormalAtTheTimeList is null");
            return CharacterStatus.NONE;
        }

        if (false == charToNormalAtTheTimeList.ContainsKey(characterClass))
        {
            ArchLogger.Error("[LobbyCharacterDetail.GetEnterCharacterStatus] character is null {0}", characterClass);
            return CharacterStatus.NONE;
        }

        var subSeconds = GetToNormalAtTheTime(characterClass) - DateTime.Now;
        if (0 >= subSeconds.TotalSeconds) // 시간이 지났음
        {
            return CharacterStatus.NORMAL;
        }
        else
        {
            return CharacterStatus.DEAD;
        }
    }

    /// <summary>
    /// 캐릭터 리스트 초기화
    /// 캐릭터 리스트에서 사용되는 캐릭터등급(구입여부, 초급, 상급 ...), 진급가능 <- 프로모션(*초기와 우선순위가 달라짐)
    /// </summary>
    private void InitCharacterList(List<Character> characterList)
    {
        if (null == CharacterList)
        {
            CharacterList = new List<Character>();
        }
        CharacterList.Clear();
        // From here the panel holds the server's list object itself.
        CharacterList = characterList;

        // 프로모션 가능한 캐릭터들의 프로모션을 가져온다.
        var purchaseCharacterList = CharacterList.FindAll(x => x.characterPurchaseType == CharacterPurchaseType.NONE || x.characterPurchaseType == CharacterPurchaseType.TRIAL);
        // Cleared and refilled on every load so stale promotions do not affect the sort.
        promotionInfo.Clear();
        foreach (var itor in purchaseCharacterList)
        {
            // NONE,TRIAL이 추가되어 있음.
            var product = GameDB.product.FindCharacter(itor.characterClass, PurchaseMethod.GEM);
            // A character with no gem product gets no promotion entry.
            if (null == product)
            {
                continue;
            }

            string productId = product.productId;
            var promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(productId);
            if (null != promotion)
            {
                promotionInfo.Add(itor.characterClass, promotion);
            }
        }

        // OrderBy는 사이좋지 않다고 한다..
        CharacterList.Sort((x, y) =>
        {
            // Sort order: a higher purchase type comes first (values above 2 count as 2), then
            // characters with a promotion, then higher grade, then more rank plays, then ascending
            // class. The final key makes the order deterministic for distinct classes.
            var characterX = Math.Min(2, (int)x.characterPurchaseType);
            var characterY = Math.Min(2, (int)y.characterPurchaseType);
            var result = characterY.CompareTo(characterX);
            // bool.CompareTo ranks true above false, and y is compared with x, so an entry with a
            // promotion sorts before one without.
            result = result == 0 ? promotionInfo.ContainsKey(y.characterClass).CompareTo(promotionInfo.ContainsKey(x.characterClass)) : result;
            result = result == 0 ? y.characterGrade.CompareTo(x.characterGrade) : result;
            result = result == 0 ? y.rankPlayCount.CompareTo(x.rankPlayCount) : result;
            result = result == 0 ? x.characterClass.CompareTo(y.characterClass) : result;
            return result;
        });
    }

    /// <summary>
    /// Owned means FREE or PURCHASED; TRIAL and NONE both count as not owned.
    /// </summary>
    bool IsHaveCharacter(int characterClass)
    {
        var character = CharacterList.Find(x => x.characterClass == characterClass);
        var isFree = character.characterPurchaseType == CharacterPurchaseType.PURCHASED || character.characterPurchaseType == CharacterPurchaseType.FREE ? true : false;

        return isFree;
    }
}
