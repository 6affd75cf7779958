/*
 * Declares a leaderboard user service that specializes UserService with object and itself as type
 * arguments and adds no members of its own.
 */
using Assets.Platform.Common;
using Assets.Platform.LeaderBoard.Scripts.View;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.DTO;
using UnityEngine;
using UnityEngine.UI;
using Assets.Platform.SimpleSound.Scripts;

namespace Assets.Platform.LeaderBoard.Scripts
{
    public class LeaderBoadrUserService : UserService<object, LeaderBoadrUserService> { }
}
