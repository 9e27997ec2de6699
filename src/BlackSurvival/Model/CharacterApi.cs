/*
 * Builds character and skin requests and declares the reply shapes that Process unpacks them into.
 * Most requests take a character class number in the path, and the user-scoped ones take a user
 * number. SelectCharacterRecord reads that number from the lobby's current player, so it needs the
 * lobby loaded. The edit, upgrade, recover and enhance calls are all sent as GET.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador.Http;

namespace BlackSurvival.Model
{
}

public static class CharacterApi
{
    
    public class CharactersResult
    {
        public List<Character> characters;

        public CharactersResult()
        {
            
        }
    }

    public class SkinsResult
    {
        public List<CharacterSkin> skins;
        
        public SkinsResult()
        {
            
        }
    }

    public class ActivateResult
    {
        public long activeCharacterNum;

        public ActivateResult()
        {

        }
    }

    public class CharacterEditResult
    {
        public Character character;

        public CharacterEditResult()
        {

        }
    }

    public class FreeUpgradeResult
    {
        public Character character;

        public FreeUpgradeResult()
        {

        }
    }

    public class EnhanceResult
    {
        public Character character;
        public InvenGoods invenGoods;

        public EnhanceResult()
        {

        }
    }

    public class RecoverResult
    {
        public Character character;

        public RecoverResult()
        {

        }
    }
    public class ActiveCharacterResult
    {
        public Character activeCharacter;
        public ActiveCharacterResult()
        {

        }
    }

    public static HttpRequest characters()
    {
        var url = ApiConstants.Url("/characters");
        return HttpRequestFactory.Get(url);
    }

    public static HttpRequest SelectCharacterRecord(int charNum)
    {
        // Throws if Lobby.inst or its PlayUser is not set yet, since the user number is read here
        // rather than passed in.
        var url = ApiConstants.Url("/users/{0}/selectDairyCharacter/{1}", Lobby.inst.user.PlayUser.userNum, charNum);
        return HttpRequestFactory.Get(url);
    }
    /// <summary>
    /// Puts the class into the path, e.g. class 3 gives /characters/3/skins. The overload below
    /// leaves the class out and uses /characters/skins.
    /// </summary>
    public static HttpRequest skins(int characterClass)
    {
        var url = ApiConstants.Url("/characters/{0}/skins", characterClass);
        return HttpRequestFactory.Get(url);
    }
    public static HttpRequest skins()
    {
        var url = ApiConstants.Url("/characters/skins");
        return HttpRequestFactory.Get(url);
    }
    public static HttpRequest deadCharacter(long userNumber)
    {
        var url = ApiConstants.Url(string.Format("/users/{0}/deadCharacter", userNumber));
        return HttpRequestFactory.Get(url);
    }
    /// <summary>
    /// The path takes a skin type, not a character class, e.g. 12 gives /characters/activeSkin/12,
    /// sent as PUT.
    /// </summary>
    public static HttpRequest activate(int characterSkinType)
    {
        var url = ApiConstants.Url("/characters/activeSkin/{0}", characterSkinType);
        return HttpRequestFactory.Put(url);
    }
    public static HttpRequest CharacterEdit(int grade, int characterClass)
    {
		// The path puts characterClass before grade, the reverse of the parameter order; e.g.
		// grade 2 with class 5 gives /characters/5/characterEdit/2.
		var url = ApiConstants.Url(string.Format("/characters/{0}/characterEdit/{1}", characterClass, grade));
		return HttpRequestFactory.Get(url);
    }
    public static HttpRequest freeUpgrade(long userNumber)
    {
        var url = ApiConstants.Url(string.Format("/users/{0}/freeUpgradeCharacter", userNumber));
        return HttpRequestFactory.Get(url);
    }
    public static HttpRequest Recover(int characterClass)
    {
        var url = ApiConstants.Url(string.Format("/characters/recover/{0}", characterClass));
        return HttpRequestFactory.Get(url);
    }

    /// <summary>
    /// The two Enhance overloads use different endpoints. With an amount, class 5 and amount 3 give
    /// /characters/purchaseExp/5/3; without one, the path is /characters/enhance/5.
    /// </summary>
    public static HttpRequest Enhance(int characterClass, int purchaseAmount)
    {
        var url = ApiConstants.Url(string.Format("/characters/purchaseExp/{0}/{1}", characterClass, purchaseAmount));
        return HttpRequestFactory.Get(url);
    }
    public static HttpRequest Enhance(int characterClass)
    {
        var url = ApiConstants.Url(string.Format("/characters/enhance/{0}", characterClass));
        return HttpRequestFactory.Get(url);
    }
    public static HttpRequest activeCharacter()
    {
        var url = ApiConstants.Url(string.Format("/characters/activeCharacter"));
        return HttpRequestFactory.Get(url);
    }
}
