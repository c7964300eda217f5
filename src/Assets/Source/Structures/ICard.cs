/*
 * Contract for a card that acts on the player and enemies and describes its power.
 */
using UnityEngine;

namespace SlayTheEmpire
{
    public interface ICard
    {
        void Use(PlayerBehaviour player, EnemyBehaviour[] enemies, bool isRepeated = false);
        string PowerDescription();
    }
}
