/*
 * Manages the hand. Each child of CardsPanel is a slot, and a slot is free when it has no child.
 * SpawnCards fills free slots with random cards. Between stages, ShowCardsToChoose moves the
 * unplayed hand plus new random cards into five choice slots. Clicked cards go back into free hand
 * slots, and once the hand is full the leftovers are destroyed and the player's turn resumes.
 * currentCards tracks the card objects this panel created, and cardsToChoose tracks the objects
 * shown in the modal.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace SlayTheEmpire
{
    public class CardsPanelBehaviour : MonoBehaviour
    {
        public GameObject Modal;
        public CardBehaviour CardPrefab;
        public Transform CardsPanel;
        public Transform CardsToChoosePanel;

        private List<CardBehaviour> currentCards = new List<CardBehaviour>();
        private List<GameObject> cardsToChoose = new List<GameObject>();

        /// <summary>
        /// Returns the first empty slot in child order.
        /// </summary>
        public bool HavePositionAvailable(out Transform p)
        {
            p = null;
            for (int i = 0; i < CardsPanel.childCount; i++)
            {
                var currentParent = CardsPanel.GetChild(i);
                if (currentParent.childCount == 0)
                {
                    p = currentParent;
                    return true;
                }
            }

            return false;
        }

        public void SpawnCards()
        {
            Transform p;
            // Each pass puts a card into the found slot, so that slot is no longer empty and the
            // loop ends when all slots are full.
            while (HavePositionAvailable(out p))
            {
                var card = Card.GetRandomCard();
                SpawnCardToPlayer(card);
            }
        }

        public void ShowCardsToChoose()
        {
            Modal.SetActive(true);
            // Destroyed and used cards are dropped, so only unplayed hand cards move to the choice
            // panel.
            currentCards.RemoveAll(element => element == null || element.used);
            cardsToChoose.RemoveAll(element => element == null);
            // The handler is cleared first so only this phase's handler reacts to clicks.
            CardBehaviour.ClearChooseCardsEvent();
            CardBehaviour.CardChoosedEvent += card =>
            {
                Transform p;
                if (HavePositionAvailable(out p))
                {
                    cardsToChoose.Remove(card.gameObject);
                    card.transform.SetParent(p);
                    card.transform.DOLocalMove(Vector3.zero, 0.5f).Play();
                }

                // The phase ends when the hand is full, either after this pick or because it was
                // already full.
                if (!HavePositionAvailable(out p))
                {
                    CardBehaviour.ClearChooseCardsEvent();
                    
                    foreach(var go in cardsToChoose)
                    {
                        var tween = go.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);
                        tween.OnComplete(() =>
                        {
                            Destroy(go.gameObject);
                        });
                        tween.Play();
                    }
                    Modal.SetActive(false);
                    GameController.playerChoosing = false;
                    GameController.playerTurn = true;
                }
            };
            // Leftover hand cards fill the first choice slots, each delayed 0.25s more than the
            // one before.
            for (var i = 0; i < currentCards.Count; i++)
            {
                var parent = CardsToChoosePanel.GetChild(i);
                cardsToChoose.Add(currentCards[i].gameObject);
                currentCards[i].transform.SetParent(parent, true);
                currentCards[i].transform.DOMove(parent.transform.position, 0.5f).SetDelay(i / 4f).Play();
            }

            // New cards fill the remaining slots up to five. With three leftovers, new cards go to
            // slots 3 and 4 with delays 0.75s and 1.0s. CardsToChoosePanel needs at least five
            // children.
            for (var i = currentCards.Count; i < 5; i++)
            {
                var parent = CardsToChoosePanel.GetChild(i);
                var card = CreateCard(parent.transform, i / 4f);
                cardsToChoose.Add(card.gameObject);
            }
        }

        private CardBehaviour CreateCard(Transform parent, float delay)
        {
            var card = Instantiate(CardPrefab, parent);
            // The card is tracked so it can return to the hand. If it is not picked it is
            // destroyed, and it leaves the list at the next purge.
            currentCards.Add(card);
            var config = Card.GetRandomCard();
            card.Init(config);
            var startScale = card.transform.localScale;
            // The card grows from zero back to its prefab scale with an overshoot.
            card.transform.localScale = Vector3.zero;
            card.transform.DOScale(startScale, 0.5f).SetEase(Ease.OutBack).SetDelay(delay).Play();
            return card;
        }

        public void SpawnCardToPlayer(Card card)
        {
            Transform p;
            if (!HavePositionAvailable(out p))
            {
                return;
            }
            var cardBehaviour = Instantiate(CardPrefab, p);
            currentCards.Add(cardBehaviour);
            cardBehaviour.Init(card);
            var startScale = cardBehaviour.transform.localScale;
            cardBehaviour.transform.localScale = Vector3.zero;
            cardBehaviour.transform.DOScale(startScale, 0.5f).SetEase(Ease.OutBack).Play();

            // This drops entries whose objects have been destroyed.
            currentCards.RemoveAll(element => element == null);
        }
    }
}
