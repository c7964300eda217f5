/*
 * A card config that heals the player by Amount and sends a Card_Used analytics event. Its power
 * text is the amount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SlayTheEmpire
{
    [CreateAssetMenu(menuName = "CureCard")]
    public class CureCard : Card
    {
        public int Amount;

        public override void Use(PlayerBehaviour player, EnemyBehaviour[] enemies, bool isRepeated = false)
        {
            // isRepeated only goes to analytics and does not change the heal.
            base.Use(player, enemies);
            player.Cure(Amount);
            UnityEngine.Analytics.Analytics.CustomEvent("Card_Used", new Dictionary<string, object>
            {
                {"type", "Cure"},
                {"Amount", Amount},
                {"isRepeat", isRepeated}
            });
        }

        public override string PowerDescription()
        {
            return $"{Amount}";
        }
    }
}
