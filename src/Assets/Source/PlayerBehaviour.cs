/*
 * Holds the player's life and shows it on screen. Cure adds life up to 150, and TakeDamage
 * subtracts down to 0 and raises DiedEvent. Each shows coloured feedback text, plays its animation
 * and refreshes the life label through UpdateLifeUI. Start fetches the feedback animator, so it
 * must run before either method.
 */
using System;
using UnityEngine;
using TMPro;

using UnityEngine.UI;

using DG.Tweening;

namespace SlayTheEmpire
{
    public class PlayerBehaviour : MonoBehaviour
    {

        public event Action DiedEvent;

        public TextMeshProUGUI LifeText;
        public TextMeshProUGUI LifeFeedbackText;
        private Animator lifeFeedbackAnimator;
        public int Life;
        public CardBehaviour LastCardUsed;

        private const int max_life = 150;

        private string lifeFeedbackFormat = "<color={0}>{1}</color>";

        void Start()
        {
            lifeFeedbackAnimator = LifeFeedbackText.GetComponent<Animator>();
            UpdateLifeUI();
        }

        public void Cure(int amount)
        {
            // Example: Life 140 and Cure(20) give 160, which is clamped to 150 with the feedback
            // "max" instead of "+ 20".
            Life += amount;

            if (Life > max_life)
            {
                Life = max_life;
                LifeFeedbackText.text = string.Format(lifeFeedbackFormat, "green", "max");
            }
            else
            {
                LifeFeedbackText.text = string.Format(lifeFeedbackFormat, "green", "+ " + amount);
            }
            lifeFeedbackAnimator.SetTrigger("play");
            LifeFeedbackText.color = new Color(150, 214, 40);

            UpdateLifeUI();
        }

        public void TakeDamage(int amount)
        {
            Life -= amount;
            // DiedEvent fires before the feedback and label update. It fires again for every later
            // hit while life stays at 0.
            if (Life <= 0)
            {
                Life = 0;
                if (DiedEvent != null)
                    DiedEvent();
            }

            lifeFeedbackAnimator.SetTrigger("play");
            LifeFeedbackText.text = string.Format(lifeFeedbackFormat, "red", "- " + amount);
            LifeFeedbackText.color = new Color(201, 34, 34);
            UpdateLifeUI();

        }



        private void UpdateLifeUI()
        {
            LifeText.DOComplete();
            LifeText.transform.DOPunchScale(new Vector3(.25f, .25f, 0f), .7f, 7).Play();
            LifeText.text = Life.ToString();
        }

    }
}
