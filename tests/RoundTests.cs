/*
 * Tests play rounds through Run: commands such as tap, hold, wait, click and call drive the game
 * and advance time. The asserts read the car, the save in run.Data, objects found by name or path,
 * and the text log of sounds (sfx lines), screens and scene loads. run.StartSafe starts a round;
 * in the crash test a plain tap starts one instead. run.Launch relaunches and keeps saved values
 * such as HighScore, and a few tests reach into singletons such as Managers or set flags on the
 * car directly.
 */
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
        /// <summary>
        /// Before the start, the HUD shows level 1 with zero distance and zero diamonds.
        /// </summary>
        [Fact]
        public void LaunchShowsTheLevelAndTheFirstTapStartsTheRound()
        {
            using Run run = new Run();
            string hud = run.Do("show HUD");
            Assert.Contains("Start Level Text: \"Level 1\"", hud);
            Assert.Contains("Distance Text: \"0m\"", hud);
            Assert.Contains("Diamonds Text: \"0\"", hud);
            // Starting the round must leave the car in its lane.
            float lane = run.Car.transform.position.x;

            run.StartSafe();
            Assert.Equal(eGameState.Playing, run.G.Game.GameState);
            Assert.Equal(lane, run.Car.transform.position.x);

            // After 4 s the car cruises at about 30 m/s, so the distance falls between 100 and 120
            // m.
            run.Do("wait 4");
            Assert.InRange(run.Car.Rigidbody.velocity.z, 29.5f, 30.5f);
            float z = run.G.Level.CurrentDistance;
            Assert.InRange(z, 100, 120);
            // The distance text is the rounded distance followed by m, e.g. 110.4 gives 110m.
            Assert.Equal(Mathf.RoundToInt(z) + "m", run.G.HUD.HUDRefs.DistanceText.text);
            // Progress is the distance divided by level 1's 300 m objective, e.g. 110 m fills
            // 0.37, checked to two decimals.
            Assert.Equal(z / 300, run.G.HUD.HUDRefs.ProgressFilled.fillAmount, 2);
        }

        [Fact]
        public void TapChangesLaneWithSmokeAndHoldTorqueNeedsTheSetting()
        {
            using Run run = new Run();
            run.StartSafe();
            // A tap during play changes lane and starts the smoke on both sides.
            run.Do("tap");
            Assert.True(run.Car.SmokeLeft.isPlaying && run.Car.SmokeRight.isPlaying);
            run.Do("wait 0.6");
            // 0.6 s later the car is at x -2.5 and the smoke has stopped.
            Assert.Equal(-2.5f, run.Car.transform.position.x, 2);
            Assert.False(run.Car.SmokeLeft.isPlaying || run.Car.SmokeRight.isPlaying);

            // With the tilt limit on, a car slightly nose-up (eulerAngles.x near 360) still changes lanes.
            run.Car.IsInputTorqueEnabled = true;
            run.Do("call Car Rotate -3 0 0", "tap", "wait 0.6");
            // The next tap moves the car to the other lane at +2.5.
            Assert.Equal(2.5f, run.Car.transform.position.x, 2);
            // Torque is switched off again before the hold checks.
            run.Car.IsInputTorqueEnabled = false;

            // The car is lifted 40 units off the track before the holds.
            run.Car.transform.position += Vector3.up * 40;
            run.Do("hold 0.3");
            // With IsInputTorqueEnabled off, a hold adds no spin about x.
            Assert.Equal(0, run.Car.Rigidbody.angularVelocity.x);
            run.Car.IsInputTorqueEnabled = true;
            run.Do("hold 0.3");
            // With it on, the hold spins the car the negative way about x.
            Assert.True(run.Car.Rigidbody.angularVelocity.x < 0);
        }

        [Fact]
        public void WheelieOnTheGroundGetsTheAddedTorque()
        {
            using Run run = new Run();
            run.StartSafe();
            run.Do("wait 0.5");
            // The car is pitched 45 degrees about x with its spin zeroed, so the change in angular
            // velocity over one frame comes from the wheelie torque alone.
            run.Car.transform.rotation = Quaternion.Euler(-45, 0, 0);
            run.Car.Rigidbody.angularVelocity = Vector3.zero;
            run.Session.Frames(1);
            // The expected spin is the added torque times one fixed step, e.g. 10 and 0.02 give
            // 0.2, compared to one decimal.
            Assert.Equal(run.Car.AddedTorqueWhenDoingWheelie * Time.fixedDeltaTime, run.Car.Rigidbody.angularVelocity.x, 1);
        }

        [Fact]
        public void LevelStartIsReportedWithTheNewLevelsData()
        {
            using Run run = new Run();
            // The probe is created before the round starts so that it is present when
            // OnLevel_Start fires.
            LevelProbe probe = new GameObject("Probe").AddComponent<LevelProbe>();
            run.StartSafe();
            // Level 1's data carries the name "1".
            Assert.Equal("1", probe.Started);
        }

        public class LevelProbe : LifeCycleAttacher, ILevelEvents
        {
            public string Started;
            /// <summary>
            /// A null level leaves Started null, so the assert fails instead of the handler
            /// throwing.
            /// </summary>
            public void OnLevel_Start(LevelData i_Level) { Started = i_Level?.Name; }
            public void OnLevel_Complete(LevelData i_Level) { }
            public void OnLevel_Fail(LevelData i_Level) { }
        }

        [Fact]
        public void TrackSpawnsPerLevelWithinTheObjectiveAndMovesTheGround()
        {
            using Run run = new Run();
            run.StartSafe();
            run.Do("wait 6");
            // The spawned track is taken as the active root objects that either carry an obstacle
            // or have Ramp in their name.
            GameObject[] track = EngineHost.AllObjects.Where(o => o.activeInHierarchy && o.transform.parent == null
                && (o.GetComponent<ObstacleBehaviour>() != null || o.name.Contains("Ramp"))).ToArray();
            Assert.True(track.Length > 5);
            // Every piece lies between z 1 and 300, within level 1's 300 m objective.
            Assert.All(track, o => Assert.InRange(o.transform.position.z, 1, 300));
            Assert.DoesNotContain(track, o => o.name.StartsWith("Long Ramp"));
            // Long ramps are missing both from the spawned track and from level 1's obstacle list.
            Assert.All(run.G.Level.ObstaclesByLevel[0], t => Assert.NotEqual(ePoolType.LongRamp, t));
            EnvironmentManagerRefs refs = Run.Get<EnvironmentManagerRefs>("Environment");
            // After 6 s every ground block is past z 60, so the ground has moved along with the
            // car.
            Assert.True(refs.GroundBlocks.Min(b => b.transform.position.z) > 60);
            // The end flag sits at the 300 m objective.
            Assert.Equal(300, refs.EndFlag.position.z);

            // After a relaunch, the saved high score places the high score flag, here at z 123.
            run.Data.HighScore = 123;
            run.Launch();
            Assert.Equal(123, Run.Get<EnvironmentManagerRefs>("Environment").HighScoreFlag.position.z);
        }

        [Fact]
        public void CrashExplodesTheCarThenEndsAShortRunAndOverturningEndsItToo()
        {
            using Run run = new Run();
            // Without StartSafe, the round started by the tap crashes within 2.5 s and waits in
            // PreOver.
            string output = run.Do("tap", "wait 2.5");
            Assert.Equal(eGameState.PreOver, run.G.Game.GameState);
            Assert.Contains("sfx Exploding", output);
            CarModel model = run.Car.CarModelList.First(m => m.gameObject.activeSelf);
            // The active car model has swapped its normal model for the exploded one.
            Assert.True(model.ExplodingObject.ExplodedModel.activeSelf && !model.ExplodingObject.Model.activeSelf);
            // After the crash the camera is moved off its local origin.
            Assert.NotEqual(Vector3.zero, run.G.Game.Refs.Camera.CameraTransform.localPosition);
            float crashZ = run.Car.transform.position.z;

            // 1.5 s later the scene reloads, and this short run gets no Screen_Continue2 offer.
            output = run.Do("wait 1.5");
            Assert.Contains("scene loaded 0", output);
            Assert.DoesNotContain("Screen_Continue2", output);
            // The crash point becomes the high score, checked to one decimal.
            Assert.Equal(crashZ, run.Data.HighScore, 1);

            // After the reload, turning the car upside down 0.2 s into a new round also ends in
            // PreOver.
            run.Do("tap", "wait 0.2", "call Car Rotate 0 0 180", "wait 0.1");
            Assert.Equal(eGameState.PreOver, run.G.Game.GameState);
        }

        [Fact]
        public void ContinueByVideoPutsTheCarBackShieldedAndDecliningEndsTheGame()
        {
            using Run run = new Run();
            run.StartSafe();
            // Overturning after 4 s of play opens the continue offer instead of reloading the
            // scene.
            string output = run.Do("wait 4", "call Car Rotate 0 0 180", "wait 2.2", "show Screen_Continue2");
            Assert.Contains("screen opened Screen_Continue2", output);
            // The score text starts with the current distance, and the high score is still 0.
            Assert.Contains("Score Text: \"" + run.G.Level.CurrentDistance, output);
            Assert.Contains("HighScore Text: \"0\"", output);

            output = run.Do("call Managers SetGodMode", "click Continue Video Button");
            // Continuing plays an ad, closes the offer and resumes play.
            Assert.Contains("ad shown", output);
            Assert.Contains("screen closed Screen_Continue2", output);
            Assert.Equal(eGameState.Playing, run.G.Game.GameState);
            // The car comes back upright at height 0.5, in the lane at ±SpawnXPosition on the side
            // it was on, with the shield on.
            Assert.Equal(Quaternion.identity, run.Car.transform.rotation);
            Assert.Equal(0.5f, run.Car.transform.position.y, 2);
            Assert.Equal(run.Car.transform.position.x, run.G.Level.SpawnXPosition * System.Math.Sign(run.Car.transform.position.x));
            Assert.True(run.Car.PowerUp_Shield.IsActive);

            using Run declined = new Run();
            declined.StartSafe();
            // A second Run declines the offer instead.
            output = declined.Do("wait 4", "call Car Rotate 0 0 180", "wait 2.2", "click No Thanks Button", "wait 0.1");
            // Only the log after the continue screen is searched, so an earlier scene load cannot
            // satisfy the check.
            Assert.Contains("scene loaded 0", output.Substring(output.IndexOf("Screen_Continue2")));
        }

        [Fact]
        public void RampLaunchesTheCarAlongAnArcOfDiamondsAndLandingSmashesObstacles()
        {
            using Run run = new Run(7);
            run.StartSafe();
            run.Do("wait 2");
            // Two seconds in, the car is airborne: the ground check is off, it is above y 0.5, and
            // an air diamond is visible.
            Assert.False(run.Car.GroundCheck.IsActive);
            Assert.True(run.Car.transform.position.y > 0.5f);
            Assert.Contains(EngineHost.AllObjects, o => o.activeInHierarchy && o.GetComponent<Collectible_Diamond>() is Collectible_Diamond d && d.AirDiamond && d.MeshRenderer.enabled);
            run.Do("wait 0.4");
            // 0.4 s later the car has tilted in x or z.
            Assert.NotEqual(0, run.Car.transform.eulerAngles.x + run.Car.transform.eulerAngles.z);

            string output = run.Do("wait 2.5");
            Assert.True(run.Car.GroundCheck.IsActive);
            // The pickup is searched in the whole log because a diamond may be taken before this
            // wait.
            Assert.Contains("sfx DiamondPickUp", run.Output);
            Assert.True(run.Data.Diamonds > 0);
            // The landing is followed by an explosion.
            Assert.Contains("sfx Exploding", output);
        }

        [Fact]
        public void CollectiblesGiveDiamondsNitroAndShieldAndHideWhenPassed()
        {
            using Run run = new Run(9);
            CollectiblesManager collectibles = Singleton<Managers>.Instance.Local.Collectibles;
            // Endless mode keeps the level from completing while the spawned items play out.
            run.G.Level.EndlessMode = true;
            run.Do("tap");
            float x = run.Car.transform.position.x;
            // Items are placed ahead of the car in its lane: a diamond at z 4, a shield at z 9 and
            // nitro at z 30.
            collectibles.SpawnCollectible(eCollectibles.Diamonds, new Vector3(x, 0, 4));
            collectibles.SpawnCollectible(eCollectibles.Shield, new Vector3(x, 0, 9));
            collectibles.SpawnCollectible(eCollectibles.Nitro, new Vector3(x, 0, 30));
            run.Do("wait 0.3");
            // 0.3 s in, the diamond is taken and the HUD diamond scaler has grown past 1.
            Assert.Equal(1, run.Data.Diamonds);
            Assert.True(run.G.HUD.HUDRefs.DiamondsParentScaler.transform.localScale.x > 1);
            string output = run.Do("wait 0.9");
            Assert.Contains("sfx DiamondPickUp", run.Output);
            Assert.True(run.Car.PowerUp_Shield.IsActive);
            // Within the next 0.9 s the shield is on and an explosion is logged.
            Assert.Contains("sfx Exploding", output);

            run.Do("wait 1");
            Assert.Equal(eGameState.Playing, run.G.Game.GameState);
            // Nitro pushes the car past 31 m/s, above the cruise speed of about 30.
            Assert.True(run.Car.PowerUp_Nitro.IsActive);
            Assert.True(run.Car.Rigidbody.velocity.z > 31);

            // -x is the mirrored lane, so the car passes this diamond without taking it.
            collectibles.SpawnCollectible(eCollectibles.Diamonds, new Vector3(-x, 0, run.Car.transform.position.z + 20));
            run.Do("wait 1.6");
            // Once passed, the diamond's renderer is off and the count stays at 1.
            Assert.False(collectibles.Refs.Diamonds.MeshRenderer.enabled);
            Assert.Equal(1, run.Data.Diamonds);

            // Some seconds after the nitro's end the car is back near the level's top speed.
            run.Do("wait 4.5");
            Assert.False(run.Car.PowerUp_Nitro.IsActive);
            // 27 to 33 allows about 3 m/s either side of the normal cruise of about 30.
            Assert.InRange(run.Car.CurrVelocity, 27, 33);
        }

        [Fact]
        public void PassingTheObjectiveCompletesTheLevelAndNextStartsALongerOne()
        {
            using Run run = new Run();
            // A saved high score of 50 is passed once during the run.
            run.Data.HighScore = 50;
            run.StartSafe();
            // 12 s at about 30 m/s clears the 300 m objective.
            string output = run.Do("wait 12");
            // CurrentLevel counts from 0, so 1 means level 1 is done.
            Assert.Equal(1, run.Data.CurrentLevel);
            Assert.Equal(eGameState.Finished, run.G.Game.GameState);
            Assert.Contains("screen opened Screen_LevelComplete", output);
            Assert.Contains("sfx CompletingLevel", output);
            // The high score sound plays exactly once, not on every frame after 50 m.
            Assert.Single(output.Split('\n'), l => l == "sfx PassingHighscore");
            Assert.True(run.G.Game.Refs.Camera.ConfettiParticles.isPlaying);
            // After the level is completed, the saved high score reads 0.
            Assert.Equal(0, run.Data.HighScore);

            output = run.Do("click Next Button", "show HUD");
            Assert.Contains("scene loaded 0", output);
            Assert.Contains("Level 2", output);
            // Level 2's objective is 400 m, 100 m more than level 1.
            Assert.Equal(400, run.G.Level.CurrLevelDistanceObjective);
        }

        [Fact]
        public void PauseOnlyWhilePlayingStopsTimeUntilClosed()
        {
            using Run run = new Run();
            // Before the round starts, the pause button cannot be clicked.
            Assert.Contains("no button Pause Button", run.Do("click Pause Button"));
            run.StartSafe();
            run.Do("click Pause Button", "wait 0.5");
            float z = run.Car.transform.position.z;
            // Pausing sets timeScale to 0, so the car's z stays the same through one more second.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(eGameState.Paused, run.G.Game.GameState);
            Assert.Contains("Screen_Pause", run.Do("wait 1"));
            Assert.Equal(z, run.Car.transform.position.z);

            run.Do("click Screen_Pause/Close Button", "wait 0.5");
            // Closing the pause screen restores timeScale 1 and play.
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(eGameState.Playing, run.G.Game.GameState);
            Assert.False(run.G.Menu.IsScreenOpened("Screen_Pause"));
        }

        [Fact]
        public void CarSelectionBuysWithDiamondsSelectsAndSwapsTheModel()
        {
            using Run run = new Run();
            run.Do("click CarSelection Button", "wait 0.5");
            // Opening car selection pauses the game.
            Assert.Equal(eGameState.Paused, run.G.Game.GameState);
            Assert.True(Run.Get<CarButton>("Cars Parent/Red Car").Selected.activeSelf);
            Assert.True(Run.Get<CarButton>("Cars Parent/Blue Car").ToBuy.activeSelf);

            // With no diamonds the buy fails, and the HUD diamond text changes colour (green
            // channel below 0.9).
            run.Do("click Green Car/To Buy Button", "wait 0.1");
            Assert.True(run.G.HUD.HUDRefs.DiamondsText.color.g < 0.9f);
            Assert.False(run.Data.IsCarUnlocked("Green Car"));

            run.Do("key D", "click Blue Car/To Buy Button", "wait 0.1");
            // Key D gives 1000 diamonds and Blue Car costs 100, leaving 900.
            Assert.Equal(900, run.Data.Diamonds);
            Assert.Equal("Blue Car", run.Data.SelectedCar);
            Assert.True(Run.Get<CarButton>("Cars Parent/Blue Car").Selected.activeSelf);
            // The old choice shows Bought, the new one shows Selected, and the car's active model
            // becomes Blue Car.
            Assert.True(Run.Get<CarButton>("Cars Parent/Red Car").Bought.activeSelf);
            Assert.Equal("Blue Car", run.Car.CarModelList.Single(m => m.gameObject.activeSelf).name);

            // Clicking a bought car selects it again; closing the screen restores Ready and
            // timeScale 1.
            run.Do("click Red Car/Bought Button", "click Screen_CarSelection/Close Button", "wait 0.5");
            Assert.Equal("Red Car", run.Car.CarModelList.Single(m => m.gameObject.activeSelf).name);
            Assert.Equal(eGameState.Ready, run.G.Game.GameState);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void CarSelectionCountsAdsRewardsVideosAndDimsBuyAllOnceAllUnlocked()
        {
            using Run run = new Run();
            run.Do("click CarSelection Button", "wait 0.5");
            // Yellow Car unlocks through ads: after one ad, 2 are left.
            string output = run.Do("click Yellow Car/To Buy Button", "show Yellow Car");
            Assert.Contains("ad shown", output);
            Assert.Contains("Ads Unlock Text: \"2\"", output);
            run.Do("click Yellow Car/To Buy Button", "click Yellow Car/To Buy Button");
            // Two more ads, three in all, unlock Yellow Car and select it.
            Assert.Equal("Yellow Car", run.Data.SelectedCar);

            run.Do("click Video Diamonds Reward");
            // The video reward adds 30 diamonds and counts as the fourth video, after the three
            // ads.
            Assert.Equal(30, run.Data.Diamonds);
            Assert.Equal(4, run.Data.TotalVideosWatched);

            Button buyAll = Run.Get<Screen_CarSelection>("Screen_CarSelection").BuyAllCarsButton;
            Assert.True(buyAll.interactable);
            // Red and Yellow are already owned, so these three unlock the rest;
            // OnStorage_DataValueChanged passes the change on, and the buy-all button then turns
            // off.
            run.Data.CarsUnlocked.AddRange(new[] { "Blue Car", "Green Car", "Purple Car" });
            run.G.Storage.OnStorage_DataValueChanged();
            Assert.False(buyAll.interactable);
        }
    }
}
