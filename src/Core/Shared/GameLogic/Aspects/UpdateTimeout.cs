/*
 * Timer on Unity's Time.time that reports when at least Timeout seconds have passed since its last
 * reset. It keeps only the moment of the last activation, so End and Wait work by moving that
 * moment.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects
{
    public class UpdateTimeout
    {
        private float timeout;
        private float lastTimeActivate;

        public UpdateTimeout(float timeout)
        {
            // The Timeout setter resets, so the wait starts at construction.
            Timeout = timeout;
        }

        public float Timeout
        {
            get => timeout;
            set
            {
                timeout = value;
                Reset();
            }
        }

        // Проверка готовности очередной активации и обнуления счётчика при возврате true
        public bool CheckAndReset()
        {
            if (Time.time - lastTimeActivate >= Timeout)
            {
                Reset();
                return true;
            }
            else
                return false;
        }

        // просто обнуление счетчика
        public void Reset() => lastTimeActivate = Time.time;

        // эмуляция готовности (окончания) таймаута
        public void End()
        {
            Reset();
            // Back-dating by Timeout makes the next CheckAndReset true at once; e.g. Timeout 2 at
            // time 10 leaves the mark at 8.
            lastTimeActivate -= Timeout;
        }

        // эмуляция добавки (перезарядки)
        public void Wait(float timeWaiting)
        {
            // Moves the mark forward, delaying readiness by timeWaiting seconds; a negative value
            // brings readiness closer.
            lastTimeActivate += timeWaiting;
        }
    }
}
