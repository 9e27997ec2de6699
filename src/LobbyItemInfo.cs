/*
 * Holds data for a card's top area: LobbyTopInfo keeps a top string and a tag flag, set() clears
 * them to empty and false, and LobbyItemInfos has no members.
 */
using BlackSurvival.Model;

public class LobbyItemInfos
{
}

public class LobbyTopInfo
{
    string top_str;
    bool useTag;

    public void set()
    {
        top_str = string.Empty;
        useTag = false;
    }

    public void set(string top_str, bool useTag)
    {
        this.top_str = top_str;
        this.useTag = useTag;
    }

    public string String_top { get { return top_str; } }
    public bool Use_tag { get { return useTag; } }
}
