/*
 * Builds the leaderboard in two places: a prefab handed to the platform root as prefabLeaderBoard,
 * and the game-side parts under the given UI transform. The game side is a TOP button and a badge
 * whose widget gets place, timer and connect panels. The prefab holds an inactive top list with an
 * infinite score scroll, the player's own row and a prizes table, plus an inactive popup for a win
 * or a loss. ScoreRow and PrizeRow build the rows the scrolls repeat, LeaderBoardArt supplies
 * every sprite and LeaderBoardSized sets every size.
 */
using Assets.Platform;
using Assets.Platform.LeaderBoard.Scripts.View;
using Assets.Platform.LeaderboardBadge;
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>The leaderboard: its prefab under the platform root, the game's button and the HUD badge.</summary>
    public static partial class Scenes
    {
        static partial void AddLeaderBoard(PlatformMain platform)
        {
            Set(platform, "prefabLeaderBoard", LeaderBoardPrefab());
        }

        static partial void AddLeaderBoardParts(Transform ui)
        {
            var button = Button("LeaderBoardButton", ui, null, "TOP");
            var instance = button.gameObject.AddComponent<PlatformInstance>();
            // The tap-sound listener is added first, so on each click it runs before the
            // ShowLeaderBoard call.
            button.onClick.AddListener(instance.PlayTapSound);
            button.onClick.AddListener(() => instance.RunMethod("ShowLeaderBoard"));

            var badge = UI("LeaderBoardWidget", ui);
            var widget = badge.AddComponent<LeaderBoardWidget>();
            var content = UI("WidgetContent", badge.transform);
            var place = UI("YouPlacePanel", content.transform).AddComponent<YouPlacePanel>();
            Set(place, "label", Label("Label", place.transform, "YOUR PLACE"));
            Set(place, "value", Label("Value", place.transform));
            var timer = UI("TimeLeftPanel", content.transform).AddComponent<TimerPanel>();
            Set(timer, "label", Label("Label", timer.transform, "TIME LEFT"));
            Set(timer, "value", Label("Value", timer.transform));
            // The connect panel sits beside the content, not inside it, and holds the CONNECT
            // button wired to the widget.
            var connect = UI("ConnectToFBPanel", badge.transform);
            Set(widget, "widgetContent", content);
            Set(widget, "youPlacePanel", place);
            Set(widget, "youPlaceButton", Button("YouPlaceButton", content.transform, widget.OnLeaderBoardPress));
            Set(widget, "timeLeftPanel", timer);
            Set(widget, "connectToFBPanel", connect);
            Set(widget, "connectToFBButton", Button("ConnectToFBButton", connect.transform, widget.ConnectToFacebookButtonClick, "CONNECT"));
        }

        private static GameObject LeaderBoardPrefab()
        {
            var prefab = EngineHost.Prefab("LeaderBoardHolder");
            prefab.AddComponent<RectTransform>();
            var holder = prefab.AddComponent<LeaderBoardHolder>();

            // The top list starts inactive at 1080 by 1920, with a 1000 by 1300 scroll inside it.
            var list = Inactive(UI("TopList", prefab.transform, typeof(Image)));
            LeaderBoardSized(list, 1080, 1920);
            var top = list.AddComponent<TopListView>();
            var scroll = LeaderBoardSized(UI("TopListScroll", list.transform), 1000, 1300).AddComponent<InfinityScrollView>();
            // The scroll repeats a ScoreRow built on a separate prefab object; Content, a child of
            // the scroll, is handed over as its content.
            scroll.prefab = ScoreRow(EngineHost.Prefab("ScoreRow"));
            scroll.content = UI("Content", scroll.transform).GetComponent<RectTransform>();
            var bottom = UI("BottomPanel", list.transform);
            // Created with no action; its toggle listener is added once the prizes table exists.
            var prizesButton = Button("PrizesButton", bottom.transform, null);
            var viewPrizes = prizesButton.gameObject.AddComponent<ViewPrizesButton>();
            Set(viewPrizes, "timerLabel", Label("TimerLabel", prizesButton.transform, "ENDS IN"));
            Set(viewPrizes, "timerValue", Label("TimerValue", prizesButton.transform));
            Set(viewPrizes, "viewPrizesText", Label("ViewPrizesText", prizesButton.transform, "VIEW PRIZES"));
            Set(top, "infinityScrollView", scroll);
            // The player's own row reuses ScoreRow on a UI child, so it has the same fields as the
            // scroll's rows.
            Set(top, "currentUserScorePanel", ScoreRow(UI("UserRow", list.transform)).GetComponent<LeaderboardScoreItemView>());
            Set(top, "titleText", Label("Title", list.transform));
            Set(top, "descriptionText", Label("Description", list.transform));
            Set(top, "bottomPanel", bottom);
            Button("TopListCloseButton", list.transform, top.OnCloseButtonPress, "X");

            var table = UI("PrizesTable", list.transform).AddComponent<PrizesTable>();
            var dim = Inactive(UI("PrizesDim", table.transform, typeof(Image), typeof(CanvasGroup)));
            // The table's content is 1000 by 900, with a 1000 by 800 scroll under the PRIZES
            // title; the dim layer starts inactive.
            var tableContent = LeaderBoardSized(UI("PrizesContent", table.transform, typeof(Image)), 1000, 900);
            Label("Title", tableContent.transform, "PRIZES");
            var prizes = LeaderBoardSized(UI("PrizesScroll", tableContent.transform), 1000, 800).AddComponent<InfinityScrollView>();
            prizes.prefab = PrizeRow();
            prizes.content = UI("Content", prizes.transform).GetComponent<RectTransform>();
            Set(table, "content", tableContent.GetComponent<RectTransform>());
            Set(table, "dimLayerCanvasGroup", dim.GetComponent<CanvasGroup>());
            Set(table, "infinityScrollView", prizes);
            Set(table, "viewPrizesButton", viewPrizes);
            // Added here because the table is built after the button.
            prizesButton.onClick.AddListener(table.OnShowHideTable);

            var popupObject = Inactive(UI("WinLostPopup", prefab.transform, typeof(Image)));
            var popup = popupObject.AddComponent<WinLostPopup>();
            Label("Title", popupObject.transform, "CONGRATULATIONS!");
            Set(popup, "placeText", Label("Place", popupObject.transform));
            Set(popup, "prizeAmountText", Label("PrizeAmount", popupObject.transform));
            Set(popup, "prizeImage", UI("PrizeImage", popupObject.transform).AddComponent<Image>());
            Set(popup, "coinsImage", UI("CoinsImage", popupObject.transform).AddComponent<Image>());
            Set(popup, "cups", PrizeCups());
            Set(popup, "emptySprite", LeaderBoardArt("empty"));
            Set(popup, "coinsSpriteDefault", LeaderBoardArt("coins_default"));
            // Collect calls the popup's handler first and then closes through the holder; the X
            // button only closes.
            var collect = Button("CollectButton", popupObject.transform, popup.OnCollectButtonPressed, "COLLECT");
            collect.onClick.AddListener(holder.OnCloseWinLostPopup);
            Button("WinLostCloseButton", popupObject.transform, holder.OnCloseWinLostPopup, "X");

            // The holder's fields are set last, once the list and popup are complete.
            Set(holder, "topList", top);
            Set(holder, "winLostPopup", popup);
            return prefab;
        }

        /// <summary>A row of the top list (and the player's own row): place, name, score, avatar, currency icon.</summary>
        private static GameObject ScoreRow(GameObject row)
        {
            // The scroll's row comes from EngineHost.Prefab and the player's row from UI, so a
            // RectTransform is added only when the object has none; LeaderBoardSized needs one.
            if (row.GetComponent<RectTransform>() == null) row.AddComponent<RectTransform>();
            LeaderBoardSized(row, 1000, 120);
            var view = row.AddComponent<LeaderboardScoreItemView>();
            Set(view, "userPositionText", Label("Position", row.transform));
            Set(view, "Avatar", UI("Avatar", row.transform).AddComponent<Image>());
            Set(view, "userNameText", Label("Name", row.transform));
            Set(view, "coinsImage", UI("CoinsIcon", row.transform).AddComponent<Image>());
            Set(view, "coinsAmountText", Label("Score", row.transform));
            Set(view, "spriteDefault", LeaderBoardArt("avatar_default"));
            Set(view, "emptySprite", LeaderBoardArt("empty"));
            Set(view, "coinsSpriteDefault", LeaderBoardArt("coins_default"));
            return row;
        }

        private static GameObject PrizeRow()
        {
            var row = EngineHost.Prefab("PrizeRow");
            // AddComponent returns the RectTransform, whose gameObject is the row itself, so the
            // row gets its RectTransform and its 1000 by 150 size in one step.
            LeaderBoardSized(row.AddComponent<RectTransform>().gameObject, 1000, 150);
            var view = row.AddComponent<PrizeItemView>();
            Set(view, "prizeImage", UI("PrizeImage", row.transform).AddComponent<Image>());
            Set(view, "placeText", Label("Place", row.transform));
            Set(view, "prizeText", Label("Prize", row.transform));
            Set(view, "coinsImage", UI("CoinsIcon", row.transform).AddComponent<Image>());
            Set(view, "cups", PrizeCups());
            Set(view, "emptySprite", LeaderBoardArt("empty"));
            Set(view, "coinsSpriteDefault", LeaderBoardArt("coins_default"));
            return row;
        }

        /// <summary>
        /// Each call builds four new sprites in the order gold, silver, bronze and plain cup, so
        /// the popup and every prize row get their own.
        /// </summary>
        private static Sprite[] PrizeCups() { return new[] { LeaderBoardArt("cup_gold"), LeaderBoardArt("cup_silver"), LeaderBoardArt("cup_bronze"), LeaderBoardArt("cup") }; }

        /// <summary>A blank placeholder sprite standing for the art of that name.</summary>
        private static Sprite LeaderBoardArt(string name)
        {
            // Each call makes a new 64 by 64 texture carrying the name; the sprite covers all of
            // it, with its pivot in the centre.
            var texture = new Texture2D(64, 64) { name = name };
            return Sprite.Create(texture, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        }

        private static GameObject LeaderBoardSized(GameObject go, float width, float height)
        {
            // The object must already have a RectTransform, or GetComponent returns null and this
            // fails; returning go lets calls chain.
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            return go;
        }
    }
}
