/*
 * Keeps a client-side copy of the leaderboards, the item catalog and the player's profile,
 * refreshes them from web services and raises events for the UI. Init stores the currency id and
 * starts a refresh that repeats on a delay. Each refresh chains callbacks (leaderboards, then
 * items, then profile, then settings), so every later step can use the data stored by the earlier
 * ones. The first leaderboard in the list acts as the default one, and its end date drives a timer
 * that announces the end of the contest and refreshes again. Prize values are counted only in the
 * currency given to Init, from the matching entries in each item's content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Platform.Common;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;
using UnityEngine;

namespace Assets.Platform.LeaderBoard.Scripts
{
    public class LeaderBoard
    {
        #region Singleton

        /// <summary>
        /// Created on the first read of Instance. The private constructor keeps it the only
        /// instance.
        /// </summary>
        private static LeaderBoard instance;

        private LeaderBoard()
        {
        }

        #endregion

        #region Public Events

        public event Action OnUpdatedEvent;

        public event Action OnNeedShowTopListEvent;

        public event Action OnNeedShowWinPopupEvent;

        /// <summary>
        /// These two events start with empty handlers, so they can be raised without the null
        /// checks the three Action events above need.
        /// </summary>
        public event EventHandler PrizeUsed = (a, b) => { };

        public event EventHandler DefaultContestFinished = (a, b) => { };

        #endregion

        #region Public Properties

        public static LeaderBoard Instance
        {
            get { return instance ?? (instance = new LeaderBoard()); }
        }

        #endregion

        #region Public Methods

        public void ShowTopListPopup()
        {
            // The check below uses whatever list is already stored. The fetch started here
            // replaces that list when its callback runs, so a call made before any update has
            // completed logs an error instead of showing the popup.
            this.UpdateFromServer();
            if (this.leaderBoardsList != null)
            {
                if (this.OnNeedShowTopListEvent != null)
                {
                    this.OnNeedShowTopListEvent();
                }
            }
            else
            {
                Debug.LogError("[ShowTopListPopup] Leaderboard is not updated");
            }
        }

        #endregion

        #region Private variables

        private List<LeaderboardViewModel> leaderBoardsList;
        private List<ItemViewModel> allItems;
        /// <summary>
        /// Set by the profile callback. Until then, prize lookups find nothing.
        /// </summary>
        private UserProfile<object> playerProfile;

        private decimal winPrizeCoins;
        /// <summary>
        /// This field and winImageId come from the last prize item visited in
        /// CalculateWinPrizeCoins.
        /// </summary>
        private int winPlace;
        private string currencyId;
        private string currencyImageUrl;
        private string winImageId;

        /// <summary>
        /// Handle of the pending contest-end timer, kept so a later update can cancel it before
        /// arming a new one.
        /// </summary>
        private int delayCallId;

        #endregion

        public void Init(string currencyId)
        {
            Debug.Log("Leaderboard init! currencyID=" + currencyId);

            // Must be set before the first refresh, because the currency image lookup and all coin
            // sums filter on it.
            this.currencyId = currencyId;
            this.OnRepeatUpdateFromServer();
        }

        private void OnRepeatUpdateFromServer()
        {
            this.UpdateFromServer();

            // Schedules itself again after 60, the same unit as the contest-end delay at 200, so
            // refreshes keep running for as long as the program lives.
            DelayCall.Invoke(this.OnRepeatUpdateFromServer, 60);
        }

        #region Private Methods

        public void UpdateFromServer()
        {
            Debug.Log("<color=green>TRY GetAll Leaderboards</color>");

            if (LeaderboardService.Instance != null)
            {
                LeaderboardService.Instance.GetAll((leaderboards) =>
                {
                    this.leaderBoardsList = leaderboards;

                    if (this.IsDefaultLeaderBoardAvailable)
                    {
                        // This reads leaderboards[0] directly, before the getter above may add the
                        // player's row, so it can log 0.
                        Debug.Log(("Default Leaderboards received! Scores.Count=" + leaderboards[0].Scores.Count)
                        .ToColorGreen());
                    }

                    // Rearmed on every update, so a changed end date replaces the previous timer.
                    this.SetupCheckContestEndTimer();

                    Singleton<ItemsService>.Instance.GetAll(items =>
                    {
                        this.allItems = items;

                        this.VerifyResponce();

                        // The currency image URL is looked up once and cached. Later updates skip
                        // this step.
                        if (string.IsNullOrEmpty(this.currencyImageUrl))
                        {
                            var item =
                                this.allItems.First(
                                    i => i.Id == this.currencyId);
                            this.currencyImageUrl = Singleton<ImagesService>.Instance.GetImageUrl(item.ImageId);
                        }

                        // Raised once both the leaderboards and the items are stored, before the
                        // profile arrives.
                        if (this.OnUpdatedEvent != null)
                        {
                            this.OnUpdatedEvent();
                        }

                        Singleton<LeaderBoadrUserService>.Instance.GetProfile(profile =>
                        {
                            this.playerProfile = profile;

                            // The prize check runs only when the player owns at least one
                            // inventory entry.
                            if (profile.Inventory.Count > 0)
                            {
                                Singleton<ApplicationService>.Instance.GetSettings((settings) =>
                                {
                                    this.winPrizeCoins = this.CalculateWinPrizeCoins(settings.LeaderboardPrizeLabelId);

                                    Debug.Log("this.winPrizeCoins = " + winPrizeCoins);
                                    // The popup is requested only when the owned prize items add
                                    // up to more than zero coins.
                                    if (this.OnNeedShowWinPopupEvent != null && this.winPrizeCoins > 0)
                                    {
                                        this.OnNeedShowWinPopupEvent();
                                    }
                                });
                            }
                        });
                    });
                });
            }
            else
            {
                Debug.Log(("Something wrong! LeaderboardService.Instance == null").ToColorRed());
            }
        }

        /// <summary>
        /// Only logs a warning and changes no data. It reads through DefaultLeaderBoard, which may
        /// first add the player's own row to an empty list, so that row then matches itself at
        /// position 1.
        /// </summary>
        private void VerifyResponce()
        {
            if (this.IsDefaultLeaderBoardAvailable)
            {
                var userScore = this.DefaultLeaderBoard.UserScore;
                var scores = this.DefaultLeaderBoard.Scores;

                // Position 0 is a player not ranked yet, who has no row to compare.
                if (userScore.Position > 0 && userScore.Position <= scores.Count)
                {
                    // Positions are 1-based, so position 3 is read from index 2.
                    var scoreAtUserPosition = scores[userScore.Position - 1];

                    if (scoreAtUserPosition.Position != userScore.Position ||
                        scoreAtUserPosition.Score != userScore.Score ||
                        scoreAtUserPosition.UserAvatar != userScore.UserAvatar ||
                        scoreAtUserPosition.UserId != userScore.UserId ||
                        scoreAtUserPosition.UserName != userScore.UserName)
                    {
                        Debug.LogWarning("[Responce verefication issue] UserScore (position=" + userScore.Position +
                            ") from DefaultLeaderBoard not equal to the same user in Scores list: " +
                            "\n userScore.UserId=" + userScore.UserId + " position[" + userScore.Position + "].UserId=" + scoreAtUserPosition.UserId +
                            "\n userScore.UserName=" + userScore.UserName + " position[" + userScore.Position + "].UserId=" + scoreAtUserPosition.UserName);
                    }
                }
            }
        }

        private void SetupCheckContestEndTimer()
        {
            float contestSecondsLeft = this.DefaultLeaderBoardContestSecondsLeft;
            // When the result is zero or less, no timer is set and any earlier timer stays
            // pending.
            if (contestSecondsLeft > 0)
            {
                DelayCall.Cancel(this.delayCallId);
                this.delayCallId = DelayCall.Invoke(this.ContestEndTimer_Elapsed, contestSecondsLeft);
            }
        }

        private void ContestEndTimer_Elapsed()
        {
            Debug.Log("ContestEndTimer_Elapsed");
            // The event is raised before the refresh starts, so handlers still see the data of the
            // finished contest.
            this.DefaultContestFinished(this, null);
            this.UpdateFromServer();
        }

        private decimal CalculateWinPrizeCoins(string leaderboardPrizeLabelId)
        {
            decimal coins = 0;

            // Coins are summed over every owned prize item.
            var items = this.GetWinPrizeItemsInInventory(leaderboardPrizeLabelId);

            foreach (var inventoryItem in items)
            {
                coins += this.GetCoinsFromInventoryItem(inventoryItem);
                // Overwritten on each pass, so with two prize items the place and image of the
                // second one are kept.
                this.winPlace = inventoryItem.GetDataValue<int>("place");
                this.winImageId = inventoryItem.GetDataValue<string>("image_id");
            }

            return coins;
        }

        private List<InventoryItem> GetWinPrizeItemsInInventory(string leaderboardPrizeLabelId)
        {
            var itemsInInventory = new List<InventoryItem>();

            // Returns an empty list until both the items and the profile have been loaded.
            if (this.allItems != null && this.playerProfile != null)
            {
                var lbItems = this.allItems.Where(
                    it =>
                    it.Labels.Any(l => l.Id == leaderboardPrizeLabelId));

                // Keeps every inventory entry whose ItemId belongs to a labelled item, and keeps
                // duplicates as well, so each copy counts separately.
                var winItems = this.playerProfile.Inventory.Where(
                    inv => lbItems.Select(i => i.Id).Contains(inv.ItemId));

                itemsInInventory = winItems.ToList();
            }

            return itemsInInventory;
        }

        private void Update()
        {
        }

        #endregion

        #region Getters

        public bool IsDefaultLeaderBoardAvailable
        {
            get { return (this.leaderBoardsList != null) && (this.leaderBoardsList.Count > 0); }
        }

        public LeaderboardViewModel DefaultLeaderBoard
        {
            get
            {
                if (this.IsDefaultLeaderBoardAvailable)
                {
                    // This getter changes the data: an empty score list gets the player's own row,
                    // so views always show at least one entry.
                    if (this.leaderBoardsList[0].Scores.Count == 0)
                    {
                        this.leaderBoardsList[0].Scores.Add(this.leaderBoardsList[0].UserScore);
                    }
                }

                return this.IsDefaultLeaderBoardAvailable ? this.leaderBoardsList[0] : null;
            }
        }

        public float DefaultLeaderBoardContestSecondsLeft
        {
            get
            {
                if (this.IsDefaultLeaderBoardAvailable)
                {
                    if (this.DefaultLeaderBoard.EndDate.HasValue)
                    {
                        // The end date is converted to local time so it can be subtracted from the
                        // local clock.
                        TimeSpan? timeLeft = this.DefaultLeaderBoard.EndDate.Value.ToLocalTime() - DateTime.Now;
                        if (timeLeft != null)
                        {
                            // The seconds are truncated and 5 is added, so the timer fires just
                            // after the end. For example, 90.7 seconds left gives 95. An end date
                            // more than 5 seconds in the past gives zero or less.
                            return (int)timeLeft.Value.TotalSeconds + 5;
                        }
                    }
                }

                return 0;
            }
        }

        public LeaderboardScoreViewModel GetDefultLeaderBoardUserByIndex(int index)
        {
            // Indexes past the end get a blank placeholder row instead of an exception.
            if (!this.IsDefaultLeaderBoardAvailable || index >= this.DefaultLeaderBoard.Scores.Count)
            {
                return new LeaderboardScoreViewModel() { Position = 0, Score = 0, UserId = null, UserAvatar = null, UserName = string.Empty };
            }

            return this.DefaultLeaderBoard.Scores[index];
        }

        public LeaderboardPrize GetDefaultLeaderBoardPrizeByIndex(int index)
        {
            // A place-0 prize at the front covers every place after the listed ones. With prizes
            // at places [0,1,2,3], index 0 returns Prizes[1], index 2 returns Prizes[3], and index
            // 3 or above returns Prizes[0].
            if (this.DefaultLeaderBoard.Prizes[0].Place == 0)
            {
                if (index >= this.DefaultLeaderBoard.Prizes.Count - 1)
                {
                    return this.DefaultLeaderBoard.Prizes[0];
                }

                return this.DefaultLeaderBoard.Prizes[index + 1];
            }

            return this.DefaultLeaderBoard.Prizes[index];
        }

        public decimal GetDefaultLeaderBoardPrizeCoinsByIndex(int index)
        {
            var prize = this.GetDefaultLeaderBoardPrizeByIndex(index);

            return this.GetCoinsFromPrize(prize);
        }

        private decimal GetCoinsFromInventoryItem(InventoryItem inventoryItem)
        {
            if (inventoryItem != null)
            {
                var itemsQuery = this.allItems.Where(it => it.Id == inventoryItem.ItemId);
                if (itemsQuery.ToArray().Length > 0)
                {
                    var item = itemsQuery.First();

                    // Adds up every content entry of the item that is in the Init currency.
                    // Content in other currencies counts as zero.
                    return item.Content.Where(it => it.ItemId == this.currencyId).Sum(it => it.Amount);
                }
            }

            return 0;
        }

        private decimal GetCoinsFromPrize(LeaderboardPrize prize)
        {
            if (prize != null)
            {
                var itemsQuery = this.allItems.Where(it => it.Id == prize.ItemId);
                if (itemsQuery.ToArray().Length > 0)
                {
                    var item = itemsQuery.First();

                    var countAll = item.Content.Where(it => it.ItemId == this.currencyId).Sum(it => it.Amount);

                    // Unlike an inventory item, a prize has an amount that multiplies the coins of
                    // one item. For example, an item holding 50 coins with amount 2 gives 100.
                    return countAll * prize.Amount;
                }
            }

            return 0;
        }

        public LeaderboardScoreViewModel DefaultLeaderBoardCurrentUserScores
        {
            get { return this.DefaultLeaderBoard.UserScore; }
        }

        public decimal WinPrizeCoins
        {
            get { return this.winPrizeCoins; }
        }

        public int WinPlace
        {
            get { return this.winPlace; }
        }

        public string WinImageId
        {
            get { return this.winImageId; }
        }

        public string CurrencyImageUrl
        {
            get { return this.currencyImageUrl; }
        }

        #endregion

        #region Player actions

        public void CollectWinPrize()
        {
            // Fetches the settings again so the label used to pick prize items is current when the
            // player collects.
            Singleton<ApplicationService>.Instance.GetSettings((settings) =>
            {
                var winItems = this.GetWinPrizeItemsInInventory(settings.LeaderboardPrizeLabelId);

                foreach (var winItem in winItems)
                {
                    Debug.Log("UseItem: " + winItem.ItemId);
                    // Each owned prize item is used separately, so PrizeUsed fires once per item
                    // response. With two items it fires twice.
                    Singleton<LeaderBoadrUserService>.Instance.UseItem(winItem, (resp) =>
                    {
                        this.PrizeUsed(this, System.EventArgs.Empty);
                    });
                }
            });
        }

        #endregion
    }
}
