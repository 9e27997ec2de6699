/*
 * Loads a notice's large image, from a cached file or by download, and checks it against the
 * notice's SHA-1 image hash. GetLocalTexture tries the cache and passes null to its callback when
 * the file is missing, unreadable or stale. DownLoadTexture fetches through WebTextureCache and
 * refreshes the cached file when its bytes differ from the download.
 */
using System.IO;
using System.Collections;
using UnityEngine;
using System;
using System.Security.Cryptography;
using BlackSurvival.Model;

public class NoticeTextureLoader : MonoBehaviour
{
    public string GetDowloadURL(Notice notice)
    {
        // The CDN path is built from the notice's locale folder and its image file name.
        return string.Format("{0}/Promotion/{1}/{2}", ApiConstants.url_CDN, notice.locale.FromAppLanguageCode().ToString(), notice.bigSizeImage);
    }

    private string GetLocalPath(string fileName)
    {
        return ArchFileHandler.GetWritablePath() + "/" + fileName;
    }

    public IEnumerator GetLocalTexture(Notice notice, Action<Texture2D> callback)
    {
        // The cache file is named after bigSizeImage, so notices that share an image share one
        // file.
        var localFilePath = GetLocalPath(notice.bigSizeImage);
        if (File.Exists(localFilePath))
        {
            var isDone = false;
            ArchLogger.Debug("[NoticeTextureLoader.GetLocalTexture] localTexture exist");
            ArchFileHandler.ReadFile(localFilePath, (bytes) =>
            {
                if (bytes != null)
                {
                    // An empty server hash skips the check and the cached file is trusted. A
                    // mismatch deletes the file and reports null, so the caller can download
                    // again.
                    if (!string.IsNullOrEmpty(notice.imageHash) && !notice.imageHash.Equals(GetTextureHash(bytes)))
                    {
                        ArchLogger.Debug("[NoticeTextureLoader.GetLocalTexture] not matched hash -> have to update");
                        File.Delete(localFilePath);
                        callback(null);
                    }
                    else
                    {
                        ArchLogger.Debug("[NoticeTextureLoader.GetLocalTexture] matched hash");
                        // The 2x2 size is only a starting size, because LoadImage resizes the
                        // texture to the image it decodes.
                        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGB24, false);
                        texture.LoadImage(bytes);
                        callback(texture);
                    }
                }
                else
                {
                    callback(null);
                }
                isDone = true;
                ArchLogger.Debug("[NoticeTextureLoader.GetLocalTexture] isDone = " + isDone);
            });
            // The coroutine ends only after the read callback sets isDone, so a caller that yields
            // on it can rely on the callback having run.
            while (!isDone)
            {
                ArchLogger.Debug("[NoticeTextureLoader.GetLocalTexture]  loading local texture ");
                yield return null;
            }
        }
        else
        {
            callback(null);
        }
    }
    
    public IEnumerator DownLoadTexture(string url, Notice notice, bool isCheckTimeOut, Action<WebTextureCache.WebTexture> callback)
    {
        var localFilePath = GetLocalPath(notice.bigSizeImage);
        ArchLogger.Debug("[NoticeTextureLoader.DownLoadTexture] url = {0}", url);
        yield return WebTextureCache.Instance.DownLoadTexture(url, localFilePath, isCheckTimeOut, (err, texture) =>
        {
            if (texture != null)
            {
                ArchLogger.Debug("[NoticeTextureLoader.DownLoadTexture] server hash = " + notice.imageHash + " / downloaded texture hash = " + texture.hash);
                // A download counts only when the server supplies a hash that matches. Otherwise
                // an empty WebTexture is returned.
                if ( string.IsNullOrEmpty(notice.imageHash) || !notice.imageHash.Equals(texture.hash))
                {
                    ArchLogger.Error("[NoticeTextureLoader.DownLoadTexture] hashString not matched");
                    callback(new WebTextureCache.WebTexture());
                    return;
                }

                if (File.Exists(localFilePath))
                {
                    ArchLogger.Debug("[NoticeTextureLoader.DownLoadTexture] already exist localFile");
                    ArchFileHandler.ReadFile(localFilePath, (bytes) =>
                    {
                        // The local file is rewritten only when it cannot be read or its hash
                        // differs from the verified download.
                        if (bytes == null || !GetTextureHash(bytes).Equals(texture.hash))
                        {
                            ArchLogger.Debug("[NoticeTextureLoader.DownLoadTexture] downloaded texture hash  = " + texture.hash + " / local texture hash = " + (bytes == null ? "" : GetTextureHash(bytes)));
                            ArchLogger.Debug("[NoticeTextureLoader.DownLoadTexture] not matched hash => update localFile");
                            File.Delete(localFilePath);
                            ArchFileHandler.WriteFile(localFilePath, texture.bytes);
                        }
                    });
                }
                // The callback does not wait for the local rewrite above to finish.
                callback(texture);
            }
            else
            {
                callback(new WebTextureCache.WebTexture());
            }
        });
    }

    /// <summary>
    /// The result is lowercase hex SHA-1, 20 bytes written as 40 characters, and it is compared
    /// with notice.imageHash.
    /// </summary>
    private string GetTextureHash(byte[] texture)
    {
        using (SHA1Managed sha1 = new SHA1Managed())
        {
            var hash = sha1.ComputeHash(texture);
            var sb = new System.Text.StringBuilder(hash.Length * 2);

            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }

            return sb.ToString();
        }
    }
} 
