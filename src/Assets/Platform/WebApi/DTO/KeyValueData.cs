/*
 * A generic key–value pair with settable properties. The parameterless constructor leaves both at
 * their defaults, and the other constructor fills them.
 */
namespace Assets.Platform.WebApi.DTO
{
    public class KeyValueData<TKey, TValue>
    {
        public KeyValueData()
        {
        }

        public KeyValueData(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }
}
