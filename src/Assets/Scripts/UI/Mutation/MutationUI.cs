/*
 * Shows or hides every live instance through one shared static flag. Setting Showed pushes the
 * value to each registered instance. Each active instance restarts a coroutine that waits for its
 * Animator to initialize and then writes the flag to the Show bool. Instances register in Awake,
 * reapply the flag in OnEnable and unregister in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using static Core.Client;
using UI.UGUI;
using UnityEngine;

namespace Assets.Scripts.UI.Mutation
{
    [RequireComponent(typeof(Animator))]
    public class MutationUI : MonoBehaviour
    {
        private static int ANIMATION_SHOWING = Animator.StringToHash("Show");

        private static HashSet<MutationUI> UIParts = new HashSet<MutationUI>();

        private static bool _showed = false;
        public static bool Showed
        {
            get => _showed;
            set
            {
                _showed = value;
                foreach (var ui in UIParts)
                {
                    ui.UpdateShowing();
                }
            }
        }

        private void UpdateShowing()
        {
            // Stopping earlier coroutines keeps at most one waiting coroutine per instance; the
            // value is read when it finishes, so the latest flag wins.
            StopAllCoroutines();
            // Inactive objects cannot run coroutines; they read the current value when next
            // enabled.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(UpdateShowingCoroutine());
            }
        }

        private IEnumerator UpdateShowingCoroutine()
        {
            var animator = GetComponent<Animator>();
            // Animator need a frame after initializing
            while (!animator.isInitialized)
            {
                yield return new WaitForEndOfFrame();
            }
            animator.SetBool(ANIMATION_SHOWING, _showed);
        }

        private void Awake()
        {
            UIParts.Add(this);
            UpdateShowing();
        }

        private void OnEnable()
        {
            UpdateShowing();
        }

        private void OnDestroy()
        {
            UIParts.Remove(this);
        }
    }
}
