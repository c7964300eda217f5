/*
 * Builds the Game scene from plain objects, loads it, and runs engine frames until nothing is
 * pending. It then writes the active scene out as text lines and collects its clickable buttons.
 * Load registers Build under the scene name before loading, so the load can call it. Loading
 * clears the engine loop first, and Settle then drives the frames. Print walks the hierarchy
 * depth-first, and each button's position in the returned list matches the bracketed number it
 * writes, which is how a caller picks a button to click.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace SlayTheEmpire.Example
{
    public static class GameScene
    {
        public const string Name = "Game";

        public static void Load()
        {
            // The builder is stored by name and replaces any earlier one, so each Load rebuilds
            // every object from scratch.
            SceneManager.AddScene(Name, Build);
            SceneManager.LoadScene(Name);
            // Lets whatever the new objects queued in the engine loop run to completion before
            // Load returns.
            Settle();
        }

        public static void Settle()
        {
            // The do-while always runs at least one frame. The pre-increment stops the loop after
            // 2000 frames in total, so a loop that stays busy ends instead of hanging.
            var frames = 0;
            do
            {
                EngineLoop.Frame();
            }
            while (EngineLoop.Busy && ++frames < 2000);
        }

        /// <summary>
        /// Walks each root of the active scene in order and fills one shared list, so button
        /// numbers run on across roots.
        /// </summary>
        public static List<Button> Print(TextWriter output)
        {
            var buttons = new List<Button>();
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Print(root, output, buttons);
            }
            return buttons;
        }

        private static void Print(GameObject g, TextWriter output, List<Button> buttons)
        {
            // Checking activeSelf is enough: an inactive parent returns here, so its children are
            // never reached. Closed panels and the inactive Prefabs root therefore print nothing.
            if (!g.activeSelf)
            {
                return;
            }
            var card = g.GetComponent<CardBehaviour>();
            var stage = g.GetComponent<GameStage>();
            var text = g.GetComponent<TextMeshProUGUI>();
            var button = g.GetComponent<Button>();
            // Panels are created inactive, so an "Open:" line appears only after something has
            // activated one.
            if (g.tag == "Panel")
            {
                output.WriteLine("Open: " + g.name);
            }
            if (text != null)
            {
                output.WriteLine(g.name + ": " + text.text);
            }
            if (stage != null)
            {
                // Statuses of enemies whose text object is hidden are left out, so a row lists
                // only enemies still shown.
                var statuses = g.GetComponentsInChildren<TextMeshPro>().Where(t => t.gameObject.activeInHierarchy).Select(t => t.text);
                output.WriteLine($"Stage row at y={g.transform.position.y:0.0}, enemies (damage life): " + string.Join(" | ", statuses));
                // The early return keeps the enemies' own objects and anything else under a stage
                // out of the output.
                return;
            }
            if (button != null)
            {
                buttons.Add(button);
                // Numbering comes after the add, so "[n]" matches buttons[n-1]. A card line names
                // its parent slot, for example "Hand 2: <title> <power>", which requires the card
                // to have a parent.
                output.WriteLine($"[{buttons.Count}] " + (card != null ? $"{g.transform.parent.gameObject.name}: {card.Title.text} {card.Power.text}" : g.name));
            }
            // A card's title and power are already on its line, so the walk stops before a card's
            // children.
            for (var i = 0; card == null && i < g.transform.childCount; i++)
            {
                Print(g.transform.GetChild(i).gameObject, output, buttons);
            }
        }

        /// <summary>
        /// With a null parent the object becomes a scene root. Passing false to SetParent keeps its
        /// local position rather than its world one.
        /// </summary>
        private static GameObject Make(string name, Transform parent = null, bool active = true)
        {
            var g = new GameObject(name);
            g.transform.SetParent(parent, false);
            g.SetActive(active);
            return g;
        }

        private static T Add<T>(string name, Transform parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

        /// <summary>
        /// Panels start inactive and carry the "Panel" tag that Print reports.
        /// </summary>
        private static GameObject Panel(string name, Transform parent = null)
        {
            var panel = Make(name, parent, false);
            panel.tag = "Panel";
            return panel;
        }

        /// <summary>
        /// The Button and the behaviour share one object, so clicking that Button reaches the
        /// behaviour on it.
        /// </summary>
        private static T Button<T>(string name, Transform parent = null) where T : MonoBehaviour, new()
        {
            var g = Make(name, parent);
            g.AddComponent<Button>();
            return g.AddComponent<T>();
        }

        private static void Build()
        {
            Add<Camera>("Main camera");
            Add<Animator>("Damage modal").gameObject.tag = "damageModal";
            var player = Add<PlayerBehaviour>("Player");
            player.Life = 100;
            player.LifeText = Add<TextMeshProUGUI>("Life", player.transform);
            player.LifeFeedbackText = Add<TextMeshProUGUI>("Life feedback", player.transform);
            player.LifeFeedbackText.gameObject.AddComponent<Animator>();

            // The templates live under an inactive root, so they stay out of Print while the
            // controller and the cards panel hold references to them.
            var prefabs = Make("Prefabs", null, false).transform;
            var stage = Add<GameStage>("Stage", prefabs);
            stage.gameObject.AddComponent<SpriteRenderer>();
            stage.gameObject.AddComponent<AudioSource>();
            stage.FogFx = Add<ParticleSystem>("Fog", stage.transform);
            stage.AttackFX = new Animator[3];
            stage.Enemies = new SpriteRenderer[3];
            // Enemy i sits at local x = i - 1, that is -1, 0 and 1, and AttackFX[i] and Enemies[i]
            // share that index.
            for (var i = 0; i < 3; i++)
            {
                stage.AttackFX[i] = Add<Animator>("Attack FX", stage.transform);
                var enemy = Add<EnemyBehaviour>("Enemy", stage.transform);
                enemy.transform.localPosition = new Vector3(i - 1, 0);
                stage.Enemies[i] = enemy.gameObject.AddComponent<SpriteRenderer>();
                enemy.EnemyAnimator = enemy.gameObject.AddComponent<Animator>();
                enemy.EnemyTextStatus = Add<TextMeshPro>("Status", enemy.transform);
                enemy.Lights = Make("Lights", enemy.transform);
            }

            var card = Add<CardBehaviour>("Card", prefabs);
            card.gameObject.AddComponent<Button>();
            card.gameObject.AddComponent<AudioSource>();
            card.gameObject.AddComponent<AudioSource>();
            card.Title = Add<Text>("Title", card.transform);
            card.Power = Add<Text>("Power", card.transform);
            card.Picture = Add<Image>("Picture", card.transform);
            card.PowerIcon = Add<Image>("Power icon", card.transform);
            card.CardFx = Add<ParticleSystem>("Fx", card.transform);
            card.Duration = 0.3f;
            card.UsePosition = new Vector3(0, 1);
            card.UseScale = new Vector3(1.5f, 1.5f, 1);
            card.DeadScale = new Vector3(0.3f, 0.3f, 1);

            var controller = Add<GameController>("Game controller");
            controller.StagePrefab = stage;
            controller.Stages = Make("Stages").transform;
            // Stages are spaced 2 apart; the stage-clear test expects the Stages root at y = -2 on
            // stage 2.
            controller.StageSpacing = 2;
            controller.StageText = Add<TextMeshProUGUI>("Stage text");
            controller.GameOver = Panel("Game over");

            var cards = Add<CardsPanelBehaviour>("Cards");
            cards.CardPrefab = card;
            cards.CardsPanel = Make("Hand", cards.transform).transform;
            cards.Modal = Panel("Choose a card", cards.transform);
            cards.CardsToChoosePanel = Make("Choices", cards.Modal.transform).transform;
            // Choice slots land at x = i - 3, from -2 to 2, at y 1. Hand slots land at x = i - 2,
            // from -1 to 1, at y -2.
            for (var i = 1; i <= 5; i++)
            {
                Make("Choice " + i, cards.CardsToChoosePanel).transform.localPosition = new Vector3(i - 3, 1);
            }
            for (var i = 1; i <= 3; i++)
            {
                Make("Hand " + i, cards.CardsPanel).transform.localPosition = new Vector3(i - 2, -2);
            }
            Add<CardsGraveyard>("Graveyard").transform.localPosition = new Vector3(4, -2);

            var settings = Panel("Settings");
            var tutorial = Panel("Tutorial");
            Button<PauseButtonBehaviour>("Pause").SettingsPopup = settings;
            Button<SettingsCloseBtnBehaviour>("Close", settings.transform).SettingsPopup = settings;
            Button<SettingsTutorialButtonBehaviour>("Tutorial", settings.transform).TutorialPopup = tutorial;
            var exit = Button<SettingsExitButtonBehaviour>("Exit", settings.transform);
            exit.SettingsPopup = settings;
            // Exit also gets the controller's object, not only the panel it closes.
            exit.SceneController = controller.gameObject;
            Button<TutorialOkButtonBehaviour>("OK", tutorial.transform).TutorialPopup = tutorial;

            var context = Make("Scene context");
            // The installer sits on the same object as the SceneContext and is its only installer.
            context.AddComponent<SceneContext>().Installers = new MonoInstaller[] { context.AddComponent<GameSceneInstaller>() };
        }
    }
}
