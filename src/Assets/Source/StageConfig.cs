/*
 * Defines an asset holding a list of enemy configurations, plus an empty behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SlayTheEmpire
{
    [CreateAssetMenu(menuName ="EnemyConfig")]
    public class StageEnemyConfig : ScriptableObject
    {
        public List<EnemyConfig> Enemies;
    }


    public class StageConfig : MonoBehaviour
    {

    }
}
