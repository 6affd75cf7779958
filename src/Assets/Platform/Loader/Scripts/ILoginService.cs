using System;

namespace Assets.Platform.Loader.Scripts
{
    /// <summary>
    /// The game's login, found by the loader through the name of its GameObject.
    /// </summary>
    public interface ILoginService
    {
        /// <summary>
        /// Stores the action to run once a login has loaded everything.
        /// </summary>
        void Init(Action onCompleteAction);

        void Login();

        void SubscribeFacebookEvents();
    }
}
