/*
 * Runs a play session. Start builds 100 stacked stages with random enemies from the injected
 * config, fills the hand and opens stage 1. The turn loop runs through static events and flags. A
 * played card fires CardUsedEvent, and OnPlayerPlay then starts the enemy attacks.
 * EnemyPlayedEvent returns the turn and refills the hand. ClearedEvent advances the stage, scrolls
 * the stack and then opens the card choice. CardBehaviour reads playerTurn and playerChoosing.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FendaDex.GarroNor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace SlayTheEmpire
{
    public class GameController : MonoBehaviour
    {
        public GameObject GameOver;

        public float StageSpacing;

        public GameStage StagePrefab;
        public Transform Stages;

        public TMPro.TextMeshProUGUI StageText;

        [Inject]
        private StageEnemyConfig enemiesConfig;

        /// <summary>
        /// Static, so these survive a scene reload. Start resets them.
        /// </summary>
        public static bool playerTurn = true;
        public static bool playerChoosing = false;

        public PlayerBehaviour player;
        public GameStage currentStage;

        private int currentStageIndex;
        public CardsPanelBehaviour cardsPanel;

        private List<GameStage> stages = new List<GameStage>();

        public void Reset()
        {
            // Reloading the active scene restarts the whole run.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        
        public void Start()
        {
            // Static events outlive reloaded objects, so they are cleared before resubscribing.
            CardBehaviour.ClearEvents();
            GameStage.ClearEvents();
            for (var i = 0; i < 100; i++)
            {
                var stage = Instantiate(StagePrefab, Stages);
                // Stage i sits at y = -0.9 + i × StageSpacing.
                stage.transform.localPosition = new Vector3(0, -0.9f + (i * StageSpacing), 0);
                stage.gameObject.SetActive(false);
                stages.Add(stage);
            }
        
            player = FindObjectOfType<PlayerBehaviour>();
            
            cardsPanel = FindObjectOfType<CardsPanelBehaviour>();
            
            cardsPanel.SpawnCards();

            foreach (var currentStage in stages)
            {
                var isFirstStage = currentStage.transform.GetSiblingIndex() == 0;

                // Random.Range with ints excludes the upper bound, so later stages get 1 to 3
                // enemies. The first stage always gets 3, drawn from config entries 0 and 1.
                var amount = isFirstStage ? 3 : Random.Range(1, 4);

                List<EnemyConfig> enemies = new List<EnemyConfig>();

                for (int i = 0; i < amount; i++)
                {
                    enemies.Add(enemiesConfig.Enemies[isFirstStage ? Random.Range(0, 2) : Random.Range(0, enemiesConfig.Enemies.Count)]);
                }
                
                currentStage.Init(enemies.ToArray());

                if (isFirstStage)
                {
                    // The next stage is shown so it is visible above the current one.
                    stages[1].gameObject.SetActive(true);
                    this.currentStage = currentStage;
                    this.currentStage.gameObject.SetActive(true);
                    currentStage.ActivateStage();
                    StageText.text = "Stage: 1";
                }
            }
            
            CardBehaviour.CardUsedEvent += OnPlayerPlay;
            GameStage.EnemyPlayedEvent += OnEnemyPlay;
            GameStage.ClearedEvent += OnStageCleared;
            player.DiedEvent += () => { GameOver.SetActive(true); };

            playerTurn = true;
            playerChoosing = false;
        }

        private void OnStageCleared()
        {
            currentStageIndex++;
            StageText.text = "Stage: " + (currentStageIndex + 1);
            currentStage = stages[currentStageIndex];
            stages[currentStageIndex + 1].gameObject.SetActive(true);
            stages[currentStageIndex].gameObject.SetActive(true);
            currentStage.ActivateStage();

            // Scrolls the stack down one spacing per stage, so at index 3 it moves to y = -3 ×
            // StageSpacing.
            var tween = Stages.DOMoveY(-StageSpacing * currentStageIndex, 1);
            tween.OnComplete(() =>
            {
                // The stage two behind is hidden only after the scroll, so it stays visible while
                // moving.
                if (currentStageIndex - 2 >= 0)
                {
                    stages[currentStageIndex - 2].gameObject.SetActive(false);
                }
                cardsPanel.ShowCardsToChoose();
            });
            tween.Play();

            // The flags switch immediately, so card clicks do not play cards during the scroll.
            playerChoosing = true;
            playerTurn = false;
        }

        private void OnEnemyPlay()
        {
            playerTurn = true;
            cardsPanel.SpawnCards();
        }

        private void OnPlayerPlay()
        {
            currentStage.RunEnemiesAttack();
        }
    }
}
