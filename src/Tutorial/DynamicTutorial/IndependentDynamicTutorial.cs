/*
 * Dynamic tutorial that adds itself to the controller on Awake and removes itself on destroy, so
 * DynamicTutorialsController.Instance must be set before it awakes.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class IndependentDynamicTutorial : DynamicTutorial
    {
        private void Awake()
        {
            DynamicTutorialsController.Instance.AddDynamicTutorial(this);
        }

        private void OnDestroy()
        {
            if (DynamicTutorialsController.Instance is null)
            {
                return;
            }

            DynamicTutorialsController.Instance.RemoveDynamicTutorial(this);
        }
    }
}
