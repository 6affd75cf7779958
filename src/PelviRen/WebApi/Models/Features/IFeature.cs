namespace PelviRen.WebApi.Models.Features
{
    /// <summary>
    /// A feature that Features.GetFeature fills from the server's feature data.
    /// </summary>
    public interface IFeature
    {
        bool enabled { get; set; }
    }
}
