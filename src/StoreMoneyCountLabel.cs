/*
 * Logs a red rich-text request to implement this label's behaviour; StoreHolder destroys it and
 * adds the class named by its moneyCountScript asset instead.
 */
using UnityEngine;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;

public class StoreMoneyCountLabel : MonoBehaviour {

    void Awake () {
        Debug.Log("<color=red>Implement <b>Store Money Count Label</b> behaviour </color> and attach it to <b>StoreHolder</b> script");
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void User_MoneyCountChanged(object sender, System.EventArgs e)
    {
    }

    void User_PurchaseSuccessfulCompleted(object sender, System.EventArgs e)
    {
    }
}
