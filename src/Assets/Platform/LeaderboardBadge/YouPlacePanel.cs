/*
 * Shows the player's place number, writing the text only when the value differs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.LeaderboardBadge
{
  public class YouPlacePanel : MonoBehaviour
  {
    [SerializeField] private Text label;
    [SerializeField] private Text value;

    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
      
    }

    public void SetLevel(int value)
    {
      if(this.value.text != value.ToString())
      {
        this.value.text = value.ToString();
      }
    }
  }
}
