/*
 * A card config that reduces every enemy's CurrentDamage by Amount percent, refreshes their status
 * text and logs analytics.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SlayTheEmpire
{
    [CreateAssetMenu(menuName = "ShieldCard")]
    public class ShieldCard : Card
    {
        public int Amount = 50;

        public override void Use(PlayerBehaviour player, EnemyBehaviour[] enemies, bool isRepeated = false)
        {
            base.Use(player, enemies);
            
            foreach (var enemy in enemies)
            {
                // For example, damage 10 with Amount 30 gives 10 × 0.7 = 7. Enemies that are
                // deactivated are included too.
                enemy.CurrentDamage = Mathf.RoundToInt(enemy.CurrentDamage * (1f - Amount / 100f));
                enemy.UpdateStatus();
            }
            UnityEngine.Analytics.Analytics.CustomEvent("Card_Used", new Dictionary<string, object>
            {
                {"type", "Shield"},
                {"Amount", Amount},
                {"isRepeat", isRepeated}
            });
        }

        public override string PowerDescription()
        {
            return $"{Amount}%";
        }
    }
}
