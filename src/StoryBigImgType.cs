/*
 * Shows a character's interview text with a large picture. The picture is read from a folder under
 * the writable path; if the file is missing, it is downloaded from the CDN and written there, so
 * later openings read from disk. The loading overlay stays on until the coroutine's callback,
 * which receives null on any failure. A replaced texture that was loaded earlier is destroyed.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class StoryBigImgType : StoryType
{
    public UITexture tex;
    public UILabel contentLabel;

    private UIScrollView scroll;
    private string dirPath;
    private DirectoryInfo dir;
    /// <summary>
    /// Texture assigned on the previous call, kept so it can be destroyed when a different one
    /// arrives.
    /// </summary>
    private Texture2D loadedTex;

    private void Awake()
    {
        scroll = GameUtil.Bind<UIScrollView>(transform, "ScrollView");
        dirPath = ArchFileHandler.GetWritablePath() + "/ExperimentRecord/RecordArt";
        dir = new DirectoryInfo(dirPath);
    }

    public override void SetStory(int charCode)
    {
        // Clears the old picture so it does not show while the new one loads.
        tex.mainTexture = null;
        MonoBehaviourInstance<LobbyUIManager>.Instance.LoadingOn();
        contentLabel.text = LocalizationDB.GetCharacterContent(charCode, RecordType.INTERVIEW);
        gameObject.SetActive(true);
        scroll.ResetPosition();
        contentLabel.ResizeCollider();
        StartCoroutine(LoadTexutureImage(charCode, (loaded) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.Instance.LoadingOff();
            tex.mainTexture = loaded;
            // The old texture is destroyed only when it differs from the new one. A null result
            // also destroys it and leaves loadedTex null.
            if (loadedTex != null && loadedTex != loaded)
            {
                Destroy(loadedTex);
            }
            loadedTex = loaded;
        }));
    }

    private IEnumerator LoadTexutureImage(int charCode, Action<Texture2D> callback)
    {
        if (dir == null)
        {
            ArchLogger.Error("DirectoryInfo is null");
            callback(null);
            yield break;
        }

        if (!dir.Exists)
        {
            // The folder is created first so a later download has somewhere to be written.
            dir.Create();
        }

        // The code is padded to three digits, so 7 becomes Interview_007.png. The same relative
        // path is used on disk and on the CDN.
        string filePath = string.Format("/ExperimentRecord/RecordArt/Interview_{0:D3}.png", charCode);
        string localFilePath = ArchFileHandler.GetWritablePath() + filePath;
        string imagePath = string.Format("{0}{1}", ApiConstants.url_CDN, filePath);

        if (File.Exists(localFilePath))
        {
            // The coroutine yields each frame until the read callback sets isDone.
            bool isDone = false;
            ArchFileHandler.ReadFile(localFilePath, (bytes) =>
            {
                if (bytes != null)
                {
                    // LoadImage replaces the initial 1024x600 size with the decoded image's size.
                    Texture2D texture = new Texture2D(1024, 600, TextureFormat.RGB24, false);
                    texture.LoadImage(bytes);
                    callback(texture);
                }
                else
                {
                    callback(null);
                }
                isDone = true;
            });

            while (!isDone)
            {
                yield return null;
            }
        }
        else
        {
            using (WWW wwwTex = new WWW(imagePath))
            {
                yield return wwwTex;

                if (wwwTex.error != null)
                {
                    callback(null);
                }
                else
                {
                    // Downloaded bytes are written only when no file exists yet. The texture is
                    // passed on either way.
                    if (!File.Exists(localFilePath))
                    {
                        ArchFileHandler.WriteFile(localFilePath, wwwTex.bytes);
                    }
                    else
                    {
                        ArchLogger.Error("already exist localFile");
                    }
                    callback(wwwTex.texture);
                }
            }
        }
    }
}
