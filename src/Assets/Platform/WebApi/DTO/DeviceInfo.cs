/*
 * A plain set of string properties describing a device: model, operating system, identifier and IP
 * address, with no checks.
 */
namespace Assets.Platform.WebApi.DTO
{
    public class DeviceInfo
    {
        public string DeviceModel { get; set; }

        public string OperatingSystem { get; set; }

        public string DeviceIdentifier { get; set; }

        public string IPAddress { get; set; }
    }
}
