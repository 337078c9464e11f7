using System.Linq;
using LorvaTor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The round: launch, lanes, track, crash, continue, ramps, collectibles, level complete.
    /// </summary>
    public class RoundTests
    {
        [Fact]
        public void LaunchShowsTheLevelAndTheFirstTapStartsTheRound()
        {
            using Run run = new Run();
            string hud = run.Do("show HUD");
            Assert.Contains("Start Level Text: \"Level 1\"", hud);
            Assert.Contains("Distance Text: \"0m\"", hud);
            Assert.Contains("Diamonds Text: \"0\"", hud);
            float lane = run.Car.transform.position.x;

            run.StartSafe();
            Assert.Equal(eGameState.Playing, run.G.Game.GameState);
            Assert.Equal(lane, run.Car.transform.position.x);

            run.Do("wait 4");
            Assert.InRange(run.Car.Rigidbody.velocity.z, 29.5f, 30.5f);
            float z = run.G.Level.CurrentDistance;
            Assert.InRange(z, 100, 120);
            Assert.Equal(Mathf.RoundToInt(z) + "m", run.G.HUD.HUDRefs.DistanceText.text);
            Assert.Equal(z / 300, run.G.HUD.HUDRefs.ProgressFilled.fillAmount, 2);
        }
    }
}
