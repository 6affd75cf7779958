using UnityEngine;

namespace Player
{
    /// <summary>The Game scene: the camera and the board.</summary>
    public static partial class Scenes
    {
        private static void BuildGameScene()
        {
            EventSystemObject();
            var camera = Obj("Main Camera", null, typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            var board = Obj("Board", null);
            board.tag = "Board";
            GameParts(board);
        }

        /// <summary>The parts of the game that the other issues add.</summary>
        static partial void GameParts(GameObject board);
    }
}
