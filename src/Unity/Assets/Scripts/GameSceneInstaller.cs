/*
 * Binds a single StageEnemyConfig, loaded from the Resources asset Configs/Enemies, for injection.
 */
using UnityEngine;
using Zenject;

namespace SlayTheEmpire
{
    public class GameSceneInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<StageEnemyConfig>().FromScriptableObjectResource("Configs/Enemies").AsSingle();
        }
    }
}
