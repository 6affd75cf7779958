namespace Assets.WebApi.Services
{
    /// <summary>
    /// The game's own user service, with its own shared instance.
    /// </summary>
    public class UserService : Assets.Platform.WebApi.UserService<object, UserService>
    {
    }
}
