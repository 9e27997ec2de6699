using System.Collections.Generic;
using UnityEngine;
using System.IO;

/// <summary>
/// assetbundle로부터 resource에 접근할때의 문제 해결을 위하여 resource 캐시를 유지하기 위한 모듈
/// </summary>
public class LocalResourceCache : SingletonMonoBehaviour<LocalResourceCache> {
    Dictionary<string, Texture2D> textureCache = new Dictionary<string, Texture2D>();

    public Texture2D GetTexture(string path) {
        if (textureCache.ContainsKey(path))
        {
            return textureCache[path];
        }
        byte[] bytes = ArchFileHandler.ReadFileBytes(path);
        if(bytes == null)
            return null;
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        tex.LoadImage(bytes);
        tex.wrapMode = TextureWrapMode.Clamp;
        if (tex.width < 12 && tex.height < 12) // asset bundle downloading error (no memoery)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            return tex;
        }
        textureCache.Add(path, tex);
        return tex;
    }
}
