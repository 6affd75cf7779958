using System.Collections.Generic;

namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// An item of the catalogue: what it holds (Content) and its labels.
    /// </summary>
    public class ItemViewModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ImageId { get; set; }

        public List<ItemLabel> Labels { get; set; }

        public List<CountableItem> Content { get; set; }
    }
}
