using UnityEngine;

/// <summary>
/// Balance display that animates the DigitalLabel toward each new balance.
/// </summary>
[RequireComponent(typeof(DigitalLabel))]
public class MoneyCountLabel : MonoBehaviour
{
    private User user;
    private DigitalLabel digiLbl;

    private void Awake()
    {
        user = User.Instance;
        digiLbl = GetComponent<DigitalLabel>();
        digiLbl.SetIntValue(user.MoneyCount);
    }

    private void OnEnable()
    {
        user.MoneyCountChanged += User_MoneyCountChanged;
    }

    private void OnDisable()
    {
        user.MoneyCountChanged -= User_MoneyCountChanged;
    }

    private void User_MoneyCountChanged(object sender, MoneyEventArgs e)
    {
        // After a collect, the count waits 0.75 seconds and then rolls over 3 seconds. Other
        // changes roll over 0.5 seconds immediately. A newer change drops a wait still pending.
        StopAllCoroutines();
        if (user.SlowDownMoneyCounter)
        {
            StartCoroutine(MoneyCountChanged(0.75f, 3f, e.Count));
        }
        else
        {
            StartCoroutine(MoneyCountChanged(0f, 0.5f, e.Count));
        }
    }

    private System.Collections.IEnumerator MoneyCountChanged(float delay, float duration, int moneyCount)
    {
        yield return new WaitForSeconds(delay);
        digiLbl.SetIntValue(moneyCount, duration);
    }
}
