/*
 * Plays the built Game scene through its buttons and checks the rules of turns, cards, enemies,
 * stages and menus. xUnit creates a new instance per test, so the constructor reloads the scene,
 * sends console output into log and keeps that load's controller and player. Helpers click a
 * button by name or a card directly and then settle the engine loop. Pick rewrites the first hand
 * card as a named deck card, so a test plays a known card whatever was dealt.
 */
using System;
using System.IO;
using System.Linq;
using SlayTheEmpire.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace SlayTheEmpire.Tests
{
    public class GameTests
    {
        private readonly StringWriter log = new StringWriter();
        private readonly GameController controller;
        private readonly PlayerBehaviour player;

        public GameTests()
        {
            // Analytics events end up in this writer, and tests search it for the "Card_Used"
            // lines.
            Console.SetOut(log);
            GameScene.Load();
            controller = UnityEngine.Object.FindObjectOfType<GameController>();
            player = controller.player;
        }

        private EnemyBehaviour[] Enemies() => controller.currentStage.StageEnemies();

        private CardBehaviour[] Hand() => controller.cardsPanel.CardsPanel.GetComponentsInChildren<CardBehaviour>();

        private static string Screen()
        {
            var screen = new StringWriter();
            GameScene.Print(screen);
            return screen.ToString();
        }

        private static void Click(string name)
        {
            // Print is run only to gather the active buttons; the first active button with the
            // name is clicked.
            EngineLoop.Click(GameScene.Print(TextWriter.Null).First(b => b.gameObject.name == name));
            GameScene.Settle();
        }

        private static void Click(CardBehaviour card)
        {
            EngineLoop.Click(card.GetComponent<Button>());
            GameScene.Settle();
        }

        private CardBehaviour Pick(string title)
        {
            var card = Hand()[0];
            // The card object stays in its hand slot; only its content changes.
            card.Init(Card.GameDeck.First(c => c.Title == title));
            return card;
        }

        private void Play(string title) => Click(Pick(title));

        [Fact]
        public void StartShowsStageOneEnemiesLifeAndHand()
        {
            // Each expected status is "damage", ten spaces, then "life", taken from the first two
            // enemy configs.
            var configs = Resources.Load<StageEnemyConfig>("Configs/Enemies").Enemies.Take(2).Select(e => $"{e.Damage}          {e.Life}");
            Assert.Equal("Stage: 1", controller.StageText.text);
            Assert.Equal("100", player.LifeText.text);
            Assert.Equal(3, Hand().Count(c => Card.GameDeck.Any(d => d.Title == c.Title.text && d.PowerDescription() == c.Power.text)));
            Assert.Equal(3, Enemies().Count(e => e.EnemyTextStatus.gameObject.activeInHierarchy && configs.Contains(e.EnemyTextStatus.text)));
        }

        [Fact]
        public void AttackHitsOnlyItsPositionsAndKillsAtZeroLife()
        {
            var enemies = Enemies();
            // With life 10, one Strike kills the middle enemy; the others must keep the lives
            // recorded on the next line.
            enemies[1].CurrentLife = 10;
            var lives = enemies.Select(e => e.CurrentLife).ToArray();
            Play("Strike");
            Assert.False(enemies[1].gameObject.activeSelf || enemies[1].EnemyTextStatus.gameObject.activeSelf || enemies[1].Lights.activeSelf);
            Assert.Equal(new[] { lives[0], lives[2] }, new[] { enemies[0].CurrentLife, enemies[2].CurrentLife });
            Play("Sweep");
            Assert.Equal(lives[2] - 5, enemies[2].CurrentLife);
            Assert.Equal($"{enemies[2].CurrentDamage}          {lives[2] - 5}", enemies[2].EnemyTextStatus.text);
            // Sweep is expected to hit all three targets for 5, and the log line records this.
            Assert.Contains("Card_Used: type=Attack, Damage=5, isRepeat=False, Target0=True, Target1=True, Target2=True", log.ToString());
        }

        [Fact]
        public void CureAddsLifeUpToTheCap()
        {
            var damage = Enemies().Sum(e => e.CurrentDamage);
            Play("Heal");
            // Heal gives +15, then all enemies strike back: 100 + 15 - damage.
            Assert.Equal(100 + 15 - damage, player.Life);
            player.Life = 145;
            // No Settle here: frames are stepped only until life leaves 145. This reads the value
            // right after healing, before the enemies hit: 145 + 15 is capped at 150.
            EngineLoop.Click(Pick("Heal").GetComponent<Button>());
            for (var i = 0; i < 100 && player.Life == 145; i++)
            {
                EngineLoop.Frame();
            }
            Assert.Equal(150, player.Life);
            Assert.Equal("<color=green>max</color>", player.LifeFeedbackText.text);
        }

        [Fact]
        public void ShieldHalvesEveryEnemysDamage()
        {
            Play("Shield");
            // Every enemy's status must start with damage 2 after Shield, and the player loses 6
            // in total.
            Assert.All(Enemies(), e => Assert.StartsWith("2 ", e.EnemyTextStatus.text));
            Assert.Equal(100 - 6, player.Life);
        }

        [Fact]
        public void DoubleRepeatsTheLastCardOrOnlyReportsMisuse()
        {
            var enemies = Enemies();
            var lives = enemies.Select(e => e.CurrentLife).ToArray();
            // Double with no earlier card changes nothing and is only logged as misused.
            Play("Double");
            Assert.Equal(lives, enemies.Select(e => e.CurrentLife));
            Assert.Contains("Card_Used: type=Double, isMisused=True", log.ToString());
            enemies[1].CurrentLife = 30;
            Play("Strike");
            Play("Double");
            // 30 - 10 (Strike) - 10 (repeated by Double) = 10.
            Assert.Equal(10, enemies[1].CurrentLife);
            Assert.Contains("Card_Used: type=Attack, Damage=10, isRepeat=True", log.ToString());
        }

        [Fact]
        public void EnemiesStrikeBackAndTheHandRefillsWhileOtherClicksDoNothing()
        {
            var damage = Enemies().Sum(e => e.CurrentDamage);
            var other = Hand()[1];
            var heal = Pick("Heal");
            // Heal is clicked without settling, so the second click arrives while the heal turn is
            // still running. The expected life shows that the second card was not played, and it
            // stays in the hand.
            EngineLoop.Click(heal.GetComponent<Button>());
            Click(other);
            Assert.Equal(100 + 15 - damage, player.Life);
            Assert.Equal($"<color=red>- {damage}</color>", player.LifeFeedbackText.text);
            Assert.True(GameController.playerTurn);
            Assert.Equal(3, Hand().Length);
            Assert.Contains(other, Hand());
            // The used heal card no longer acts, so life is unchanged.
            Click(heal);
            Assert.Equal(100 + 15 - damage, player.Life);
        }

        [Fact]
        public void ClearingAStageOffersFiveCardsToFillTheHand()
        {
            // At life 1 each enemy dies to Sweep's 5 damage, clearing the stage.
            Assert.All(Enemies(), e => e.CurrentLife = 1);
            Play("Sweep");
            Assert.Equal("Stage: 2", controller.StageText.text);
            Assert.Equal(-2, controller.Stages.position.y, 3);
            Assert.Contains("Open: Choose a card", Screen());
            var offered = controller.cardsPanel.CardsToChoosePanel.GetComponentsInChildren<CardBehaviour>();
            Assert.Equal(5, offered.Length);
            foreach (var card in offered.Take(3))
            {
                Click(card);
            }
            Assert.Equal(3, Hand().Intersect(offered.Take(3)).Count());
            Assert.DoesNotContain("Open: Choose a card", Screen());
            // The two choices not taken must compare equal to null.
            Assert.All(offered.Skip(3), c => Assert.True(c == null));
            // The second stage under Stages becomes the current one.
            Assert.Same(controller.Stages.GetChild(1).GetComponent<GameStage>(), controller.currentStage);
            Play("Shield");
            // Enemies of the new stage strike back, and the turn returns to the player.
            Assert.True(player.Life < 100 && GameController.playerTurn);
        }

        [Fact]
        public void LifeReachingZeroShowsGameOver()
        {
            player.Life = 1;
            Play("Shield");
            Assert.Equal("0", player.LifeText.text);
            Assert.Contains("Open: Game over", Screen());
        }

        [Fact]
        public void PauseOpensSettingsAndTheTutorialAndTheirButtonsCloseThem()
        {
            Click("Pause");
            Assert.Contains("Open: Settings", Screen());
            Click("Tutorial");
            Assert.Contains("Open: Tutorial", Screen());
            Click("OK");
            Assert.DoesNotContain("Open: Tutorial", Screen());
            Click("Close");
            Assert.DoesNotContain("Open: Settings", Screen());
        }

        [Fact]
        public void ExitRestartsTheGame()
        {
            Play("Shield");
            Click("Pause");
            Click("Exit");
            var restarted = UnityEngine.Object.FindObjectOfType<GameController>();
            // Reloading removed the old objects, so the kept references now compare equal to null.
            Assert.True(controller == null && player == null);
            Assert.Equal("Stage: 1", restarted.StageText.text);
            Assert.Equal(100, restarted.player.Life);
            Assert.Contains("Life: 100", Screen());
        }
    }
}
