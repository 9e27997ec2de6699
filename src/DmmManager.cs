/*
 * Reads a viewer id and a one-time token from the launch arguments and sends them in a session
 * check. Init must run before LoginCheck, or both values are still null.
 */
using System;
using UnityEngine;

public class DmmManager : SingletonMonoBehaviour<DmmManager>
{
    private const string VIWER_KEY = "/viewer_id=";

    private const string TOKEN_KEY = "/onetime_token=";

    private string viewerId;

    private string onetimeToken;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    private bool inited;

    public void Init()
    {
        string[] cmd = Environment.GetCommandLineArgs();
        for (int i = 0; i < cmd.Length; i++)
        {
            // The key is removed from anywhere in the argument and the rest is trimmed, so
            // "/viewer_id=123" gives "123".
            if (cmd[i].Contains(VIWER_KEY))
            {
                viewerId = cmd[i].Replace(VIWER_KEY, string.Empty).Trim();
            }
            else if (cmd[i].Contains(TOKEN_KEY))
            {
                onetimeToken = cmd[i].Replace(TOKEN_KEY, string.Empty).Trim();
            }
        }
        inited = true;
    }

    public string GetViewerId()
    {
        return viewerId;
    }

    public string GetOnetimeToken()
    {
        return onetimeToken;
    }

	public void LoginCheck(Action cb = null)
	{
		var req = DmmApi.DmmSessionCheck(viewerId, onetimeToken);
		RequestDelegate.request<object>(req, (err,res) =>
		{
			// The callback runs whether or not the check returned an error.
			if(cb!=null) cb();
		});
	}
}
