using TMPro;
using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Shows the whole seconds left on the timer, rounded up.
    /// </summary>
    public class TimerGUI : MonoBehaviour
    {
        public TextMeshProUGUI timerValue;

        Timer timer;

        [Inject]
        public void Construct(Timer timer)
        {
            this.timer = timer;
        }

        public void Init(int seconds)
        {
            timerValue.text = seconds.ToString();
        }

        void Update()
        {
            timerValue.text = ((timer.ReturnRemainingTime() + 999) / 1000).ToString();
        }
    }
}
