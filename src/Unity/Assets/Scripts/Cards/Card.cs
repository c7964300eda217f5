/*
 * Card configs are ScriptableObject assets, and a CardBehaviour plays one by calling its Use
 * method. The base Card class keeps a static deck and a weighted picker that are shared by every
 * card, and both are built on first access. AttackCard, one of the subclasses, deals Damage to the
 * enemies at the indices listed in Positions and reports the targets to analytics.
 */
using System.Collections.Generic;
using System.Linq;
using FendaDex.GarroNor;
using UnityEngine;

namespace SlayTheEmpire
{
    [CreateAssetMenu(menuName = "AttackCard")]
    public class AttackCard : Card
    {
        /// <summary>
        /// Indices into the enemies array. Each value must be 0 to 2, or writing to the three-slot
        /// targets array throws.
        /// </summary>
        public int[] Positions;
        public int Damage;

        public override void Use(PlayerBehaviour player, EnemyBehaviour[] enemies, bool isRepeated = false)
        {
            // The base call only logs the title, so isRepeated does not need to be passed to it.
            base.Use(player, enemies);
            
            // One flag per enemy slot, used only for the analytics payload below.
            var targets = new bool[3];
            
            foreach (var position in Positions)
            {
                targets[position] = true;
            }
            
            UnityEngine.Analytics.Analytics.CustomEvent("Card_Used", new Dictionary<string, object>
            {
                {"type", "Attack"},
                {"Damage", Damage},
                {"isRepeat", isRepeated},
                {"Target0", targets[0]},
                {"Target1", targets[1]},
                {"Target2", targets[2]}
            });
            
            foreach (var position in Positions)
            {
                // Positions past the array end, or enemies already deactivated by TakeDamage, are
                // skipped. For example, Positions {0,2} against two enemies hits only enemy 0.
                if (position < enemies.Length && enemies[position].gameObject.activeSelf)
                    enemies[position].TakeDamage(Damage);
            }
        }

        public override string PowerDescription()
        {
            return $"{Damage}";
        }
    }

    public class Card : ScriptableObject,ICard
    {
        public Sprite Picture;
        public Sprite PowerPicture;
        public string Title;
        public AudioClip CardSFX;
        
        private static List<Card> gameDeck;

        private static Dictionary<Card, int> cardsItems;

        private static WeightedRandom cardsRandomizer;

        /// <summary>
        /// This card's weight in the random draw, stored as its value in cardsItems.
        /// </summary>
        public int RandomWeight = 1;

        public static List<Card> GameDeck
        {
            get
            {
                if (gameDeck == null)
                {
                    // This loads every Card asset of any subclass under Resources/Configs. The
                    // dictionary and randomizer are built from it once, on the first access.
                    gameDeck = Resources.LoadAll<Card>("Configs").ToList();
                    cardsItems = gameDeck.ToDictionary(v => v, v => v.RandomWeight);
                    cardsRandomizer = new WeightedRandom(cardsItems);
                }

                return gameDeck;
            }
        }

        public static Card GetRandomCard()
        {
            // Reading GameDeck makes sure cardsRandomizer exists before it is used.
            var deck = GameDeck;
            return (Card)cardsRandomizer.GetItem();
        }

        public virtual void Use(PlayerBehaviour player, EnemyBehaviour[] enemies, bool isRepeated = false)
        {
            Debug.Log("Use card: " + Title);
        }
        
        public virtual string PowerDescription()
        {
            return "+0";
        }
    }
}
