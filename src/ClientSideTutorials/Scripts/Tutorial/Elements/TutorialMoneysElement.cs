/*
 * Keeps a tutorial-only money balance that starts at 999, and writes it to the Text on the same
 * object whenever money is subtracted or the balance is reset. Awake exposes the latest instance
 * as Instance.
 */
namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialMoneysElement : MonoBehaviour
    {
        public static TutorialMoneysElement Instance;
        private float currentBalance = 999;

        public void Awake()
        {
            Instance = this;
        }

        public void SubstractMoney(float value)
        {
            this.currentBalance -= value;

            this.GetComponent<Text>().text = this.currentBalance.ToString();
        }

        public void ResetBalance()
        {
            this.currentBalance = 999;
            this.GetComponent<Text>().text = "999";
        }
    }
}
