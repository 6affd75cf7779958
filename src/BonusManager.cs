/*
 * Keeps the bonuses fetched from BonusesService, picks one current bonus for the configured store
 * type and shows it in BonusView. Processing needs both the store type and a bonus list, so
 * whichever of SetStoreTypeId and ReceiveBonuses arrives second triggers it. Collecting sends a
 * request to the service and moves to the next bonus at once. The service's reply re-enters
 * ReceiveBonuses, which reports readiness to BonusManagerModel.
 */
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BonusManager : MonoBehaviour
{
    private float collectBonusDelay = 1f;
    private BonusesService bonusService;
    [SerializeField]
    private BonusView bonusView;
    private string storeTypeId;
    private float receiveBonusesTime;
    private List<UserBonus> bonuses;

    private UserBonus currentBonus;
    private Coroutine collectBonusCoroutine;

    public event EventHandler BonusRequested;
    public event EventHandler BonusReceived;

    void Awake()
    {
        bonusService = Singleton<BonusesService>.Instance;
        // Overrides any inspector value with the BonusView on this same object.
        bonusView = GetComponent<BonusView>();
    }

    void Start()
    {

    }

    public void SetStoreTypeId(string storeTypeId)
    {
        this.storeTypeId = storeTypeId;
        if (bonuses != null)
        {
            ProcessBonuses();
        }
    }

    public void CollectCurrentBonus()
    {
        if (currentBonus != null && currentBonus.IsReadyToCollect())
        {
            // The reply to the collect request replaces the whole list through ReceiveBonuses.
            bonusService.Collect(currentBonus.BonusId, ReceiveBonuses);

            currentBonus = TakeActualBonus();
            bonusView.Collect();

            if (currentBonus != null)
            {
                bonusView.SetBonus(currentBonus);
            }
            else //Таких бонусов нет, оставляем в виде кнопки. Возможно, добавятся новые
            {
                // The handle is kept so a reply arriving within collectBonusDelay cancels clearing
                // the view.
                collectBonusCoroutine = RunActionWithDelay(() => { bonusView.SetBonus(null); }, collectBonusDelay);
            }
        }
    }

    public void RequestBonuses()
    {
        if (BonusRequested != null)
        {
            BonusRequested(this, EventArgs.Empty);
        }
        Singleton<BonusesService>.Instance.GetAll(ReceiveBonuses);
    }

    private void ReceiveBonuses(List<UserBonus> receivedBonuses)
    {
        // A copy, so the removals in ProcessBonuses and TakeActualBonus leave the caller's list
        // untouched.
        bonuses = new List<UserBonus>(receivedBonuses);
        receiveBonusesTime = Time.realtimeSinceStartup;
        if (!string.IsNullOrEmpty(storeTypeId))
        {
            ProcessBonuses();
        }
        if(currentBonus != null)
        {
            // Readiness is reported only while a current bonus exists; with none,
            // BonusManagerModel keeps its previous value.
            bool isCooldownOver = currentBonus.Cooldown.TotalSeconds == 0;
            bool isTimerOver = currentBonus.Timer.TotalSeconds == 0;
            Singleton<BonusManagerModel>.Instance.BonusesReceived(isCooldownOver && isTimerOver);
        }
        if (BonusReceived != null)
        {
            BonusReceived(this, EventArgs.Empty);
        }

        if (collectBonusCoroutine != null)
        {
            StopCoroutine(collectBonusCoroutine);
        }
    }

    /// <summary>
    /// Выбрать активный бонус, упорядочить остальные бонусы
    /// </summary>
    private void ProcessBonuses()
    {
        //если бонус завис то его обновлениеем будет заниматься эта функция
        if (currentBonus != null)
        {
            // Swaps the shown bonus for the server's fresh copy with the same id and removes it
            // from the pool; if the server no longer lists it, it becomes null and a new one is
            // taken below.
            currentBonus = bonuses.FirstOrDefault(i => i.BonusId == currentBonus.BonusId);
            bonuses.Remove(currentBonus);
        }
       
        foreach (var bonus in bonuses)
        {
            // Ages the remaining bonuses by the time since they were received; right after
            // ReceiveBonuses this delta is near zero, but a later SetStoreTypeId ages them by the
            // real wait.
            bonus.UpdateBonusCorrespondToTime(receiveBonusesTime);
        }

        receiveBonusesTime = Time.realtimeSinceStartup;

        if (currentBonus == null)
        {
            currentBonus = TakeActualBonus();
            bonusView.SetBonus(currentBonus);
            if (currentBonus != null && !currentBonus.IsReadyToCollect())
            {
                // Schedules the next request for the moment Cooldown plus Timer runs out.
                Singleton<BonusManagerModel>.Instance.RequestBonusesWithDelay(currentBonus.SecondsToCollect());
            }
        }
    }

    /// <summary>
    /// Извлечь бонус, доступный магазину, с минимальными кулдауном и таймером
    /// </summary>
    private UserBonus TakeActualBonus()
    {
        // Smallest Cooldown wins, and ties go to the smallest Timer. For example, cooldowns 0, 0,
        // 5 with timers 20, 3, 0 pick the second bonus. With no bonus of this type, contender is
        // null and nothing is removed.
        var bonusesOfCurrentType = bonuses.Where(i => i.StoreTypeId == storeTypeId);

        var minCooldown = bonusesOfCurrentType.OrderBy(i => i.Cooldown)
            .Select(i => i.Cooldown)
            .FirstOrDefault();

        var contender = bonusesOfCurrentType
            .Where(i => i.Cooldown == minCooldown)
            .OrderBy(i => i.Timer)
            .FirstOrDefault();

        if (contender != null)
        {
            bonuses.Remove(contender);
        }

        return contender;
    }

    private Coroutine RunActionWithDelay(Action action, float delay)
    {
        return StartCoroutine(RunActionWithDelayCoroutine(action, delay));
    }

    private IEnumerator RunActionWithDelayCoroutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (action != null) action();
    }
}
