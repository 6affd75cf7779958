/*
 * Gives InGameSettings a UserService singleton whose GetProfile supplies the user id.
 */
using Assets.Platform.WebApi;

namespace Assets.Platform.InGameSettings.Scripts
{
    public class InGameSettingsUserService : UserService<object, InGameSettingsUserService>
    {
    }
}
