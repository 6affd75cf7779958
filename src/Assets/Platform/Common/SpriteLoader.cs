using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Platform.WebApi.Core;

namespace Assets.Platform.Common
{
    /// <summary>
    /// Downloads images into sprites and keeps them by URL. The callback gets the sprite and the URL
    /// asked for, or null when the download fails.
    /// </summary>
    public class SpriteLoader : Singleton<SpriteLoader>
    {
        private readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public Coroutine GetSprite(string url, Action<Sprite, string> callback)
        {
            return StartCoroutine(Load(url, callback));
        }

        private IEnumerator Load(string url, Action<Sprite, string> callback)
        {
            Sprite sprite;
            if (!sprites.TryGetValue(url, out sprite))
            {
                var www = new WWW(url);
                yield return www;
                var texture = new Texture2D(2, 2);
                if (string.IsNullOrEmpty(www.error) && texture.LoadImage(www.bytes))
                {
                    texture.name = url;
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    sprites[url] = sprite;
                }
                else
                {
                    Debug.LogWarning("SpriteLoader: can't load " + url + " " + www.error);
                }
            }

            callback(sprite, url);
        }
    }
}
