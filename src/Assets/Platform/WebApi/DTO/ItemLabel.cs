/*
 * Holds only a string Id, with no validation and no other data.
 */
namespace Assets.Platform.WebApi.DTO
{
    public class ItemLabel
    {
        public string Id { get; set; }
    }
}
