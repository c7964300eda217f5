/*
 * Serializable settings for one enemy, used by GameStage to set up its slots.
 */
using UnityEngine;

namespace SlayTheEmpire
{
    [System.Serializable]
    public struct EnemyConfig
    {
        public Sprite EnemySprite;
        public int Damage;
        public int Life;
        public Color EnemyColor;
    }
}
