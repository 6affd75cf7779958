/*
 * Moves a single lit lamp along the row of LampLight pointers at a set speed and decides whether a
 * press caught it on the winning lamp. A float position grows each frame by speed times frame
 * time. Only when its integer part changes is the old lamp faded and the new one lit, wrapping to
 * the first lamp after the last. A catch freezes the position, flashes the lamp and resumes
 * rolling after one second, while StopRolling halts the motion until the next Init or
 * StartRolling.
 */
using UnityEngine;
using System;

namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
    public class LampsStreak : MonoBehaviour
    {
        /// <summary>
        /// Only a catch while the seventh pointer, index 6, is lit counts as a hit.
        /// </summary>
        private const int WIN_INDEX = 6;
        [SerializeField] private LampLight[] pointers;
        [SerializeField] private GameObject idleLight;
        
        private int prevIndex = -1;
        /// <summary>
        /// Fractional lamp position whose integer part is the lit pointer; -1 when stopped.
        /// </summary>
        private float currIntex = -1;
        private float accummTime = 0;
        private float speed = 1;
        private float minSpeed = float.MaxValue;
        private Boolean isRolling = false;

        float speedKoef = 1f;

        void Start()
        {
        }

        public void Init()
        {
            StopRolling();

            foreach (var item in pointers)
                item.Activate(false, 0);

            idleLightOnOff(true);

            // Before play starts the lamps keep rolling at 20 per second, until StartRolling slows
            // them down.
            speed = 20f;
            minSpeed = float.MaxValue;
            isRolling = true;
            currIntex = 0;
            speedKoef = 0.5f;
        }

        private void idleLightOnOff(Boolean active)
        {
            if (active)
            {
                idleLight.SetActive(true);
                LeanTween.scale(idleLight, new Vector3(1.1f, 1.2f, 1.1f), 1).setLoopPingPong();
            }
            else
            {
                LeanTween.cancel(idleLight);
                idleLight.SetActive(false);
            }
        }

        public void StartRolling()
        {
            idleLightOnOff(false);
            speed = 1;
            minSpeed = float.MaxValue;
            isRolling = true;
            currIntex = 0;
        }

        public void StopRolling()
        {
            // Also cancels a pending resume from CatchTheLight, so a stop at game end is not
            // undone a second later.
            LeanTween.cancel(gameObject);
            isRolling = false;
            currIntex = -1;
        }

        public void SetSpeed(float speed)
        {
            this.speed = speed;
            if (minSpeed > speed)
                minSpeed = speed;
            // Example: a minimum of 2 and a speed of 6 give 0.5 + 0.5 * 2 / 6 ≈ 0.67, so fades get
            // shorter as the lamps speed up; at the minimum speed the factor is 1.
            speedKoef = 0.5f + 0.5f * minSpeed / this.speed;
            Debug.Log(WebApi.Core.ExtHelpers.ToColorYellow("SetSpeed: " + speed + " speedKoef: " + speedKoef));
        }

        public bool CatchTheLight()
        {
            if (isRolling)
            {
                isRolling = false;
                pointers[(int)currIntex].Hit();

                LeanTween.cancel(gameObject);

                // Resumes from the same lamp after one second; a catch press during that second
                // returns false.
                LeanTween.delayedCall(gameObject, 1, () =>
                {
                    isRolling = true;
                });
                return (int)currIntex == WIN_INDEX;
            }
            return false;
        }

        void Update()
        {
            if (isRolling)
            {
                // At speed 20 a 0.1 s frame adds 2, so a lamp can be skipped without ever
                // lighting.
                currIntex += Time.deltaTime * speed;
                if (prevIndex != (int)currIntex)
                {
                    if (prevIndex >= 0)
                        pointers[prevIndex].Activate(false, speedKoef);
                    if ((int)currIntex >= pointers.Length)
                        currIntex = 0;
                    prevIndex = (int)currIntex;
                    
                    pointers[(int)currIntex].Activate(true, speedKoef);
                }
            }
        }
    }
}
