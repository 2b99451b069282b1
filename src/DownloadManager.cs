/*
 * Downloads images from URLs in coroutines, turns each into a sprite, assigns it to a UI Image and
 * then runs an optional callback. The public overloads choose between two coroutines. One can read
 * and fill the manager's own URL-keyed sprite cache. The other only adds to a dictionary the
 * caller passes in. Because the object survives scene loads, the manager's own cache lasts for the
 * whole session.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DownloadManager : ElneRo.MonoBehaviourSingleton<DownloadManager>
{
    /// <summary>
    /// Sprites keyed by URL, used only when a caller asks for caching; a later download of the same
    /// URL can overwrite an entry.
    /// </summary>
    private Dictionary<string, Sprite> mSpriteCachedDic = new Dictionary<string, Sprite>();

    protected override void OnAwake()
    {
        // Keeps the manager, its running coroutines and the sprite cache alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void DownloadPictureAsSpriteFromUrl(string url, Image displayedImage, bool use_cached, UnityAction action = null)
    {
        StartCoroutine(downloadPicture(url, displayedImage, action, use_cached));
    }

    /// <summary>
    /// With no spriteCache this overload downloads without any caching, because it leaves
    /// use_cached false.
    /// </summary>
    public void DownloadPictureAsSpriteFromUrl(string url, Image displayedImage, UnityAction action = null, Dictionary<string, Sprite> spriteCache = null)
    {
        if (spriteCache != null)
        {
            StartCoroutine(downloadPicture(url, displayedImage, spriteCache, action));
        }
        else
        {
            StartCoroutine(downloadPicture(url, displayedImage, action));
        }
    }

    private IEnumerator downloadPicture(string url, Image displayedImage, UnityAction action = null, bool use_cached = false)
    {
        // A URL cached with a null sprite falls through and is downloaded again.
        if (use_cached && mSpriteCachedDic.ContainsKey(url))
        {
            if (mSpriteCachedDic[url] != null)
            {
                displayedImage.sprite = mSpriteCachedDic[url];
                action?.Invoke();
                yield break;
            }
        }
        var www = new WWW(url);
        yield return www;
        // A failed download shows and caches nothing, so a later request fetches it again.
        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            // The callback also runs on failure, so it signals that the request ended, not that a
            // sprite was set.
            action?.Invoke();
            yield break;
        }
        // LoadImageIntoTexture resizes the texture to the decoded image; reading www.texture
        // instead would make a new texture each time.
        var texture = new Texture2D(2, 2, TextureFormat.DXT1, false);
        www.LoadImageIntoTexture(texture);
        var rec = new Rect(0, 0, texture.width, texture.height);
        // The sprite covers the whole decoded texture, pivots at its centre and maps 100 pixels to
        // one world unit.
        var spriteToUse = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f), 100);
        // The image may have been destroyed during the download, e.g. by a scene change.
        if (displayedImage != null)
        {
            displayedImage.sprite = spriteToUse;
        }
        if (use_cached)
        {
            // Assigning through the indexer replaces an earlier or null entry; Add would throw on
            // an existing key.
            if (mSpriteCachedDic.ContainsKey(url))
            {
                mSpriteCachedDic[url] = spriteToUse;
            }
            else
            {
                mSpriteCachedDic.Add(url, spriteToUse);
            }
        }

        www.Dispose();
        www = null;
        action?.Invoke();
    }

    /// <summary>
    /// This overload never reads from spriteCache and always downloads, only adding the result when the
    /// URL is absent.
    /// </summary>
    private IEnumerator downloadPicture(string url, Image displayedImage, Dictionary<string, Sprite> spriteCache, UnityAction action = null)
    {
        var www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            action?.Invoke();
            yield break;
        }
        var texture = new Texture2D(2, 2, TextureFormat.DXT1, false);
        www.LoadImageIntoTexture(texture);
        var rec = new Rect(0, 0, texture.width, texture.height);
        var spriteToUse = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f), 100);
        if (displayedImage != null)
        {
            displayedImage.sprite = spriteToUse;
        }
        if (!spriteCache.ContainsKey(url))
        {
            spriteCache.Add(url, spriteToUse);
        }

        www.Dispose();
        www = null;
        action?.Invoke();
    }
}
