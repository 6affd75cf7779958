using UnityEngine;
using UnityEngine.UI;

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
            var ui = UI("GameUI", null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            AddBoard(board, ui.transform);
            AddReels(board, ui.transform);
            AddStoreButton(ui.transform);
            AddLeaderBoardParts(ui.transform);
            AddSettingsButtons(ui.transform);
            AddMiniGameParts(ui.transform);
        }

        // The parts of the game, each built in its own file: the board and the reels on it, and the
        // platform's buttons and HUD in the game's UI.
        static partial void AddBoard(GameObject board, Transform ui);
        static partial void AddReels(GameObject board, Transform ui);
        static partial void AddStoreButton(Transform ui);
        static partial void AddLeaderBoardParts(Transform ui);
        static partial void AddSettingsButtons(Transform ui);
        static partial void AddMiniGameParts(Transform ui);
    }
}
