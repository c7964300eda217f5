/*
 * An enemy on a stage. Init copies damage and life from an EnemyConfig, and UpdateStatus shows
 * both values in its text. TakeDamage lowers life and plays the damage animation. At zero or below
 * it deactivates the enemy and hides its text and lights, which is also how AttackCard knows to
 * skip it.
 */
using DG.Tweening;
using UnityEngine;

namespace SlayTheEmpire
{
    public class EnemyBehaviour : MonoBehaviour
    {
        public Animator EnemyAnimator;
        public TMPro.TextMeshPro EnemyTextStatus;

        public int CurrentDamage;
        public int CurrentLife;
        public GameObject Lights;

        private const string statusFormat = "{0}          {1}";

        private EnemyConfig enemyConfig;
        private bool died;

        public void Start()
        {
            // An enemy whose life is zero when Start runs hides its status and lights.
            if (CurrentLife == 0)
            {
                EnemyTextStatus.gameObject.SetActive(false);
                Lights.gameObject.SetActive(false);
            }
            else
            {
                EnemyTextStatus.gameObject.SetActive(true);
                Lights.gameObject.SetActive(true);
            }
        }

        public void Init(EnemyConfig config)
        {
            enemyConfig = config;
            CurrentDamage = config.Damage;
            CurrentLife = config.Life;
            UpdateStatus();
        }

        public void TakeDamage(int amount)
        {
            CurrentLife -= amount;
            EnemyAnimator.SetTrigger("Damage");
            
            // Deactivating the enemy marks it dead for AttackCard. The status text is not
            // refreshed on this path.
            if (CurrentLife <= 0)
            {
                died = true;
                gameObject.SetActive(false);
                EnemyTextStatus.gameObject.SetActive(false);
                Lights.gameObject.SetActive(false);
            }
            else
            {
                UpdateStatus();
            }
        }

        public void UpdateStatus()
        {
            // Damage and life are separated by a fixed run of spaces.
            EnemyTextStatus.text = string.Format(statusFormat, CurrentDamage, CurrentLife);
        }
    }
}
