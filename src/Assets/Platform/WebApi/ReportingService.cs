using Assets.Platform.WebApi.DTO;

namespace Assets.Platform.WebApi
{
    /// <summary>
    /// Sends analytics events; they are not retried and nothing waits for them.
    /// </summary>
    public class ReportingService : SafeServerWebApi<ReportingService>
    {
        public void Report(string name, object data)
        {
            RequestAuth("reporting/report", new KeyValueData<string, object>(name, data));
        }
    }
}
