/*
 * Flashes the background squares by playing one randomly chosen particle system every half second
 * while the object is enabled. OnEnable activates all systems and starts the chain, and OnDisable
 * stops it by cancelling tweens on this object and hiding the systems.
 */
using System;
using UnityEngine;

namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
  public class BackGroundAnimation : MonoBehaviour
  {
    [SerializeField] ParticleSystem[] squareParticles;
    private void Start()
    {
      
    }

    void OnEnable()
    {
      foreach (var item in squareParticles)
      {
        item.gameObject.SetActive(true);
      }
      RunRandomLight();
    }

    private void RunRandomLight()
    {
      // Each call schedules the next on this gameObject before playing, so the cancel in OnDisable
      // breaks the chain.
      LeanTween.delayedCall(gameObject, 0.5f, ()=>{
        RunRandomLight();
      });

      // Range with ints excludes the upper bound, so index is always a valid array slot.
      var index = UnityEngine.Random.Range(0, squareParticles.Length);
      squareParticles[index].Play();
    }

    private void OnDisable() {
      LeanTween.cancel(gameObject);
      foreach (var item in squareParticles)
      {
        item.gameObject.SetActive(false);
      }
    }

    private void Update()
    {
      
    }
  }

}
