/*
 * Downloads an image from a URL to a file and caches the result in memory by URL. The cache lasts
 * as long as this object, which survives scene loads. The callback gets an error string (null on
 * success) and a WebTexture holding the image and a SHA-1 hex hash of the response bytes.
 */
using UnityEngine;
using System.Collections;
using Valvador.Http;
using System;
using System.Security.Cryptography;
using System.Text;

public class WebTextureCache : SingletonMonoBehaviour<WebTextureCache> {

    public class WebTexture
    {
        public string hash;
        public Texture2D texture;
        public byte[] bytes;
    }
    
    private float timeOut = 3.0f;

    private System.Collections.Generic.Dictionary<string, WebTexture> imageCache = new System.Collections.Generic.Dictionary<string, WebTexture>();

    void Start()
    {
        DontDestroyOnLoad(gameObject); 
    }

    public IEnumerator DownLoadTexture(string url, string filePath, bool isCheckTimeOut, Action<string, WebTexture> callback)
    {
        // A cached URL is returned at once. filePath is not checked and the file is not downloaded
        // again.
        if (imageCache.ContainsKey(url))
        {
            callback(null, imageCache[url]);
            yield break;
        }

        float timer = 0;
        bool isTimeOut = false;
        HttpRequest req = HttpRequestFactory.Open("GET", url);
        req.Timeout = 60000;//60초 타임아웃 
        req.DecompressGZip = false;
        req.DownloadTo(filePath);
        // The request is stepped one frame at a time. When isCheckTimeOut is set, it is abandoned
        // after about 3 s of frame time, well before its own 60 s timeout.
        IEnumerator download = req;
        while (download.MoveNext())
        {
            if (isCheckTimeOut && timer > timeOut)
            {
                isTimeOut = true;
                break;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        if (isTimeOut)
        {
            ArchLogger.Error("[WebTextureCache.OnDownload] Time Out!");
            req.Dispose();
            // On timeout or failure, the callback gets an empty WebTexture whose hash and texture
            // are null.
            callback("Time out", new WebTexture());
            yield break;
        }
        ArchLogger.DebugHighlight("[WebTextureCache.OnDownload] complate download / result scucess = " + req.ResultState.IsOK());
        if (req.ResultState.IsOK())
        {
            WebTexture webTexture = new WebTexture();
            webTexture.hash = GetTextureHash(req.ResponseBytes);
            webTexture.texture = req.ResponseTexture;
            webTexture.bytes = req.ResponseBytes;
            // Guards against a second download of the same URL that missed the cache while this
            // one was running.
            if (!imageCache.ContainsKey(url))
            {
                imageCache.Add(url, webTexture);
            }

            req.Dispose();
            callback(null, webTexture); //정상!
        }
        else
        {
            req.Dispose();
            callback("failed", new WebTexture()); //실패
        }
    }

    private string GetTextureHash(byte[] texture)
    {
        using (SHA1Managed sha1 = new SHA1Managed())
        {
            // SHA-1 gives 20 bytes, written as 40 lowercase hex characters.
            byte[] hash = sha1.ComputeHash(texture);
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
