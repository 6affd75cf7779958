/*
 * Closes the generic UserService over object and this class itself, adding no members.
 */
using Assets.Platform.WebApi;

namespace Assets.Platform.StoreComponent.Scripts
{
    public class PurchaserUserService : UserService<object, PurchaserUserService>
    {
    }
}
