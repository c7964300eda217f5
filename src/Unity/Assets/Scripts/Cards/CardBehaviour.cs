/*
 * Drives one card's on-screen object. Init copies the title, power text and sprites from a Card
 * config. A click either selects the card during the between-stage choice or plays it on the
 * player's turn. Use runs a DOTween sequence that flies the card to UsePosition and then to the
 * graveyard. A coroutine applies the effect once the card arrives. On completion the previous
 * graveyard card is destroyed, this card becomes player.LastCardUsed and is marked used, and the
 * static CardUsedEvent fires.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SlayTheEmpire
{
    [RequireComponent(typeof(Button))]
    public class CardBehaviour : MonoBehaviour
    {
        public float Duration;
        public Vector3 UsePosition;
        public Vector3 UseScale;
        public Vector3 DeadScale;
        public Transform DeadPosition;
        public ParticleSystem CardFx;
        public Card CardConfig;

        public Text Title;
        public Text Power;
        public Image Picture;
        public Image PowerIcon;
        /// <summary>
        /// Set once the card reaches the graveyard. DoubleCard can still call Use on a used card,
        /// which takes the replay path.
        /// </summary>
        public bool used = false;
        /// <summary>
        /// Static, so one subscriber list covers every card. It is cleared with ClearEvents.
        /// </summary>
        public static event Action CardUsedEvent;
        public static event Action<CardBehaviour> CardChoosedEvent; 
        
        
        private GameController gameController;

        public void Init(Card config)
        {
            gameController = FindObjectOfType<GameController>();
            
            CardConfig = config;
            Title.text = config.Title;
            Power.text = config.PowerDescription();
            Picture.sprite = config.PowerPicture;
            PowerIcon.sprite = config.Picture;
        }

        public static void ClearChooseCardsEvent()
        {
            CardChoosedEvent = null;
        }

        public static void ClearEvents()
        {
            CardUsedEvent = null;
        }

        void Start()
        {
            // Start runs Init again from CardConfig, so a card whose config was set before Start
            // still gets its visuals filled in.
            gameController = FindObjectOfType<GameController>();
            GetComponent<Button>().onClick.AddListener(OnClick);
            DeadPosition = FindObjectOfType<CardsGraveyard>().transform;

            Init(CardConfig);
        }

        private void OnClick()
        {
            // The second AudioSource plays the click sound. The first one is used in Use for the
            // card's own SFX.
            GetComponents<AudioSource>()[1].Play();
            
            // While the player is choosing, a click hands the card to the choose handler instead
            // of playing it.
            if (GameController.playerChoosing)
            {
                CardChoosedEvent?.Invoke(this);
                return;
            }
            
            if (!GameController.playerTurn)
                return;
            if (used)
                return;

            Use(gameController.player, gameController.currentStage.StageEnemies());
        }

        public void Use(PlayerBehaviour player, EnemyBehaviour[] enemies, bool isRepeat = false)
        {
            var source = GetComponent<AudioSource>();
            source.clip = CardConfig.CardSFX;
            source.Play();
            
            // A card already in the graveyard only reapplies its config effect with isRepeat.
            // There is no animation and no turn change.
            if (used)
            {
                CardConfig.Use(player, enemies, isRepeat);
                return;
            }
            
            // This blocks further plays until the enemy turn ends.
            GameController.playerTurn = false;
            
            transform.parent.SetAsLastSibling();
            Sequence moveSequence = DOTween.Sequence();
            
            // Timeline: from 0 to Duration the card moves and grows. The punch starts at Duration
            // and lasts 0.5s. From Duration+0.5 the card moves and shrinks to the graveyard. With
            // Duration 0.5 the graveyard move runs from 1.0 to 1.5.
            moveSequence.Insert(
                0, transform.DOMove(UsePosition, Duration));
            moveSequence.Insert(
                0, transform.DOScale(UseScale, Duration).SetEase(Ease.OutBack));
            moveSequence.Insert(
                Duration + 0.5f, transform.DOMove(DeadPosition.transform.position, Duration));
            moveSequence.Insert(
                Duration + 0.5f, transform.DOScale(DeadScale, Duration).SetEase(Ease.InBack));

            var sh = transform.DOPunchScale(new Vector3(-0.3f, -0.3f, 0), 0.5f, 6);
            
            // The effect is applied by the coroutine after Duration, outside the sequence.
            StartCoroutine(ActivateCard(player, enemies));
            
            moveSequence.Insert(Duration, sh);
            
            moveSequence.OnComplete(() =>
            {
                // Only one used card is kept, so the previous one is destroyed.
                if (player.LastCardUsed != null)
                {
                    Destroy(player.LastCardUsed.gameObject);
                }
                transform.SetParent(DeadPosition.transform);
                transform.SetAsFirstSibling();
                player.LastCardUsed = this;
                used = true;
                CardUsedEvent?.Invoke();
            });
            
            moveSequence.Play();
        }

        private IEnumerator ActivateCard(PlayerBehaviour player, EnemyBehaviour[] enemies)
        {
            yield return new WaitForSeconds(Duration);
            PlayFx();
            // This runs before the OnComplete handler, so LastCardUsed is still the previously
            // played card. A DoubleCard also replays that attack's FX.
            if (CardConfig is DoubleCard && player.LastCardUsed?.CardConfig is AttackCard)
                player.LastCardUsed.PlayFx();
            
            CardConfig.Use(player, enemies);
            Camera.main.DOShakePosition(1f, new Vector3(0.2f, 0.2f), 10, 90f).Play();
        }

        private void PlayFx()
        {
            if (CardConfig is AttackCard)
            {
                var atkCard = CardConfig as AttackCard;
                gameController.currentStage.ShowAttackFX(atkCard.Positions);
            }
            
            CardFx.Play(true);
        }
    }
}
