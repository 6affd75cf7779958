/*
 * Serializable holder for a single lighting animation JSON string.
 */
using System;

namespace PelviRen.WebApi.Models
{
    [Serializable]
    public class LightingAnimationModel
    {
        public string json;
    }
}
