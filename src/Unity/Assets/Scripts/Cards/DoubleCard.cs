/*
 * A card config that replays the player's last used card Amount times, each time with isRepeat
 * set, and logs whether each replay found a valid card. If the last card was itself a DoubleCard,
 * it replays the card remembered in lastUsed instead. That card was recorded when this asset last
 * replayed a non-double card.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SlayTheEmpire
{
    [CreateAssetMenu(menuName = "DoubleCard")]
    public class DoubleCard : Card
    {
        public int Amount;

        /// <summary>
        /// A field on the shared asset, so it persists across uses and across every CardBehaviour
        /// that uses this config.
        /// </summary>
        private CardBehaviour lastUsed;

        public override void Use(PlayerBehaviour player, EnemyBehaviour[] enemies, bool isRepeated = false)
        {
            base.Use(player, enemies);
            
            for (var i = 0; i < Amount; i++)
            {
                // With no previous card, the iteration is logged as a misuse and skipped.
                if (player.LastCardUsed == null)
                {
                    UnityEngine.Analytics.Analytics.CustomEvent("Card_Used", new Dictionary<string, object>
                    {
                        {"type", "Double"},
                        {"isMisused", true}
                    });
                    continue;
                }
                if (player.LastCardUsed.CardConfig is DoubleCard)
                {
                    if (lastUsed != null)
                    {
                        // Example: playing Attack, then Double, then Double again. The second
                        // Double sees a DoubleCard as the last card, so it replays Attack through
                        // lastUsed.
                        lastUsed.Use(player, enemies, true);
                        UnityEngine.Analytics.Analytics.CustomEvent("Card_Used", new Dictionary<string, object>
                        {
                            {"type", "Double"},
                            {"isMisused", false}
                        });
                    }
                    else
                    {
                        UnityEngine.Analytics.Analytics.CustomEvent("Card_Used", new Dictionary<string, object>
                        {
                            {"type", "Double"},
                            {"isMisused", true}
                        });
                    }
                    continue;
                }
                lastUsed = player.LastCardUsed;
                // The target card is already used, so Use only reapplies its effect.
                player.LastCardUsed.Use(player, enemies, true);
                UnityEngine.Analytics.Analytics.CustomEvent("Card_Used", new Dictionary<string, object>
                {
                    {"type", "Double"},
                    {"isMisused", false}
                });
            }
        }

        public override string PowerDescription()
        {
            return $"{Amount}";
        }
    }
}
