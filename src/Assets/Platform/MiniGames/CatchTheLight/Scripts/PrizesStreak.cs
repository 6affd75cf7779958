/*
 * Tracks how far the player has climbed the prize ladder and keeps the bar highlights and the next
 * lamp speed in step with it. Bars are stored top-first, so the climb position currInd counts from
 * the bottom. A value of -1 means no bar reached, 0 the bottom bar prizes[Length-1], and Length-1
 * the top bar prizes[0]. A catch moves the position up by one and a miss down by one, both
 * clamped. Each move returns the amount of the bar now reached, or 0 below the ladder.
 */
using Assets.Platform.WebApi.DTO.MiniGames;
using UnityEngine;
using System;

namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
    public class PrizesStreak : MonoBehaviour
    {
        [SerializeField] private PrizeBarView[] prizes;

        private int currInd = -1;
        
        private void Start()
        {
        }

        public void Init()
        {
            currInd = -1;

            for(var i = 0; i < prizes.Length; i++)
            {
                var prize = prizes[i];
                // Reverses Config's lowest-first order, and Config.Prizes needs at least as many
                // entries as there are bars; with 10 bars, prizes[9] gets 10000 and prizes[0] gets
                // 90000.
                prize.SetPrizeValue(Config.Prizes[Config.Prizes.Count - i - 1]);
            }

            UpdateStreakHighlight(false);
        }

        public float CurrentSpeed
        {
            get
            {
                if (NextPrize != null)
                    return NextPrize.Speed;

                // At the top there is no next bar, so the top bar's speed stays in use.
                return prizes[0].PrizeData.Speed;
            }
        }

        public Int64 IncAndGetPrize()
        {
            currInd++;
            if (currInd > prizes.Length - 1)
                currInd = prizes.Length - 1;

            UpdateStreakHighlight(true);

            return CurrentPrize != null ? CurrentPrize.Amount : 0;
        }

        public Int64 DecAndGetPrize()
        {
            currInd--;
            
            if (currInd < 0)
                currInd = -1;

            UpdateStreakHighlight(false);

            return CurrentPrize != null ? CurrentPrize.Amount : 0;
        }

        private void UpdateStreakHighlight(Boolean isAnimated)
        {
            for (var i = 0; i < prizes.Length; i++)
            {
                var index = prizes.Length - i - 1;

                // Example: currInd 2 highlights climb positions 0 and 1 without animation and
                // animates position 2 when isAnimated is true; -1 leaves every bar off.
                if (currInd > i)
                {
                    prizes[index].SetHighlight(true, false);
                }
                else if(currInd == i)
                {
                    prizes[index].SetHighlight(true, isAnimated);
                }
                else
                {
                    prizes[index].SetHighlight(false, false);
                }
            }
        }

        public CatchTheLightPrize CurrentPrize
        {
            get
            {
                int index = prizes.Length - currInd - 1;

                if (index < 0 || currInd < 0)
                    return null;

                return prizes[index].PrizeData;
            }
        }

        private CatchTheLightPrize NextPrize
        {
            get
            {
                // Example: with 10 bars, currInd -1 gives prizes[9], the bottom bar, while currInd
                // 9 gives -1 and so null, which CatchTheLightMain treats as a win.
                int index = prizes.Length - currInd - 2;

                if (index < 0)
                    return null;

                return prizes[index].PrizeData;
            }
        }

        public Boolean IsNextPrizeAvailable()
        {
            return NextPrize != null;
        }
    }
}
