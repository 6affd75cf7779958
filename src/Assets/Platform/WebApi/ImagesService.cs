using System;
using System.Collections.Generic;

namespace Assets.Platform.WebApi
{
    /// <summary>
    /// The server's image addresses for this device type, by image id.
    /// </summary>
    public class ImagesService : SafeServerWebApi<ImagesService>
    {
        private Dictionary<string, string> images = new Dictionary<string, string>();

        /// <summary>
        /// Loads the image list, then calls onReady once.
        /// </summary>
        public void Init(Action onReady, DeviceType deviceType)
        {
            SafeRequest<Dictionary<string, string>>("images/" + deviceType, imageUrls =>
            {
                images = imageUrls ?? new Dictionary<string, string>();
                onReady();
            });
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public string GetImageUrl(string imageId)
        {
            string url;
            return imageId != null && images.TryGetValue(imageId, out url) ? url : null;
        }
    }
}
