/*
 * Runs one combat stage. Init hides the child EnemyBehaviours it finds, then shows and configures
 * one enemy slot per config entry, matched by index. RunEnemiesAttack starts a coroutine that
 * waits half a second and plays a sound. If every enemy is inactive, it raises ClearedEvent.
 * Otherwise it plays the attack animations, the damage modal and a camera shake, then half a
 * second later deals the summed damage of active enemies to the player and raises
 * EnemyPlayedEvent. The events are static, so ClearEvents drops all subscribers.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using TMPro;
using DG.Tweening;
using System;

namespace SlayTheEmpire
{

    public class GameStage : MonoBehaviour
    {


        public SpriteRenderer[] Enemies;
        public ParticleSystem FogFx;
        public Animator[] AttackFX;

        private SpriteRenderer stageSprite;
        private EnemyBehaviour[] stageEnemies;
        private PlayerBehaviour player;

        public static event Action EnemyPlayedEvent;
        public static event Action ClearedEvent;



        private Animator damageModal;


        /// <summary>
        /// Static events outlive any single stage object, so handlers stay attached until this
        /// runs.
        /// </summary>
        public static void ClearEvents()
        {
            EnemyPlayedEvent = null;
            ClearedEvent = null;
        }

        public void Init(EnemyConfig[] enemiesConfig)
        {
            // Init must run before an attack, because damageModal, player and stageEnemies are
            // only set here.
            damageModal = GameObject.FindGameObjectWithTag("damageModal").GetComponent<Animator>();
            player = FindObjectOfType<PlayerBehaviour>();

            stageSprite = this.GetComponent<SpriteRenderer>();
            stageEnemies = this.GetComponentsInChildren<EnemyBehaviour>();

            foreach (EnemyBehaviour enemy in stageEnemies)
            {
                enemy.gameObject.SetActive(false);
            }

            // Index i pairs Enemies[i] with stageEnemies[i], and more configs than either array
            // holds throws. For example, 2 configs on a 3-slot stage leave the third enemy hidden.
            for (int i = 0; i < enemiesConfig.Length; ++i)
            {
                Enemies[i].sprite = enemiesConfig[i].EnemySprite;
                Enemies[i].gameObject.SetActive(true);
                stageEnemies[i].Init(enemiesConfig[i]);
            }
        }

        public EnemyBehaviour[] StageEnemies()
        {
            return stageEnemies;
        }

        public void ActivateStage()
        {
            var main = FogFx.main;
            main.simulationSpeed = 5f;

            var emission = FogFx.emission;
            emission.enabled = false;
        }

        public void ShowAttackFX(int[] positions)
        {
            foreach (int pos in positions)
            {
                AttackFX[pos].SetTrigger("play");
            }
        }

        public void RunEnemiesAttack()
        {
            StartCoroutine(EnemiesAttack());
        }

        private IEnumerator EnemiesAttack()
        {
            yield return new WaitForSeconds(.5f);

            this.GetComponent<AudioSource>().Play();

            // All is true on an empty array, so a stage with no enemies counts as cleared.
            if(stageEnemies.All(e => e.gameObject.activeSelf == false))
            {
                if(ClearedEvent != null)
                   ClearedEvent();

                yield return null;
            }
            else
            {
                foreach(EnemyBehaviour e in stageEnemies)
                {
                    e.EnemyAnimator.SetTrigger("Attack");
                }

                damageModal.SetTrigger("play");

                Camera.main.DOShakePosition(0.5f, new Vector3(.15f, .15f, 0f), 10, 90f, true).Play();
                yield return new WaitForSeconds(.5f);
                // Only active enemies count: active enemies with damage 5 and 8 deal 13.
                player.TakeDamage(stageEnemies.Where(e => e.gameObject.activeSelf).Sum(e => e.CurrentDamage));

                if (EnemyPlayedEvent != null)
                    EnemyPlayedEvent();
            }
        }
    }
}
