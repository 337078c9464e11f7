using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using LorvaTor;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's rules: their branches, thresholds and refusals.
    /// </summary>
    public class RuleTests
    {
        static CarButton Tile(string i_Car) => Run.Get<CarButton>("Cars Parent/" + i_Car);

        static string State(string i_Car) => new[] { "To Buy", "Bought", "Selected" }.Single(s => Play.Session.Find(i_Car + "/" + s, true).activeSelf);

        static GameObject[] Track() => EngineHost.AllObjects.Where(o => o.activeInHierarchy && o.transform.parent == null
            && (o.GetComponent<ObstacleBehaviour>() != null || o.name.Contains("Ramp"))).ToArray();

        /// <summary>God mode on, then off once past 100 m: the next obstacle in the lane crashes the car.</summary>
        static string CrashPast100m(Run i_Run) => i_Run.Do("call Managers SetGodMode", "tap", "wait 3.6", "call Managers SetGodMode", "wait 3");

        // Watched ads count from 0 (kept across launches), each returns the ads left, and the car unlocks and is selected at its number, once.
        [Fact]
        public void AdsCarCountsFromZeroAndUnlocksAtItsNumber()
        {
            using Run r = new Run();
            string o = r.Do("click CarSelection Button", "click Yellow Car/To Buy Button");
            Assert.Contains("CarAdsLeft: 2 ", o);
            Assert.Equal(1, r.Data.CarAdsClicks["Yellow Car"]);
            r.Launch();
            o = r.Do("click CarSelection Button", "click Yellow Car/To Buy Button");
            Assert.Contains("CarAdsLeft: 1 ", o);
            Assert.Equal("1", Tile("Yellow Car").AdsText.text);
            Assert.False(r.Data.IsCarUnlocked("Yellow Car"));
            Assert.Equal("Red Car", r.Data.SelectedCar);
            Assert.Contains("CarAdsLeft: 0 ", r.Do("click Yellow Car/To Buy Button"));
            Assert.True(r.Data.IsCarUnlocked("Yellow Car"));
            Assert.Equal("Yellow Car", r.Data.SelectedCar);
            Assert.Equal("Selected", State("Yellow Car"));
            r.Data.SetSelectedCar("Red Car");
            Assert.Equal(-1, r.Data.IncreaseCarAdsClick("Yellow Car", 3));
            Assert.Equal(new[] { "Red Car", "Yellow Car" }, r.Data.CarsUnlocked);
            Assert.Equal("Red Car", r.Data.SelectedCar);
        }

        // A time car counts down from the first launch in HH:MM:SS with days as hours, then unlocks itself (Bought, not selected).
        [Fact]
        public void TimeCarCountsDownAndUnlocksItself()
        {
            using Run r = new Run();
            r.Do("click CarSelection Button");
            Assert.Equal("To Buy", State("Purple Car"));
            Assert.False(Tile("Purple Car").ToBuyButton.interactable);
            r.Data.GameLaunchTime = DateTime.Now.AddHours(1).AddMinutes(2).AddSeconds(30.5);
            r.Session.Frames(1);
            Assert.Equal("25:02:30", Tile("Purple Car").TimeText.text);
            r.Data.GameLaunchTime = DateTime.Now.AddHours(-15).AddMinutes(5).AddSeconds(7.5);
            r.Session.Frames(1);
            Assert.Equal("09:05:07", Tile("Purple Car").TimeText.text);
            Assert.False(r.Data.IsCarUnlocked("Purple Car"));

            r.Data.GameLaunchTime = DateTime.Now.AddHours(-25);
            r.Session.Frames(1);
            Assert.True(r.Data.IsCarUnlocked("Purple Car"));
            Assert.Equal("Bought", State("Purple Car"));
            Assert.Equal("Selected", State("Red Car"));
        }

        // The offer count restarts each launch and drops one per scene load; at zero the offer opens with a locked diamonds car and the gap grows 20, 30, per launch.
        [Fact]
        public void OfferCountsDownPerGameWithAGapGrowingPerLaunch()
        {
            using Run r = new Run();
            Assert.Equal(9, r.Data.GamesToShowOffer);
            Assert.DoesNotContain("Screen_PurchaseOffer", r.Do("key R", "wait 0.5"));
            Assert.Equal(8, r.Data.GamesToShowOffer);
            void OfferAt(int i_Gap)
            {
                r.Data.GamesToShowOffer = 0;
                Assert.Contains("screen opened Screen_PurchaseOffer", r.Do("key R", "wait 0.5"));
                Assert.Equal(i_Gap, r.Data.GamesToShowOffer);
                Assert.Equal(CarUnlockMode.Diamonds, r.G.Game.OfferCarData.UnlockMode);
                Assert.False(r.Data.IsCarUnlocked(r.G.Game.OfferCarData.name));
            }
            OfferAt(20);
            OfferAt(30);
            r.Launch();
            Assert.Equal(9, r.Data.GamesToShowOffer);
            OfferAt(20);
        }

        // Each ramp makes the next rarer by RampCoolDown (reset per scene); rows stop at the objective unless in endless mode.
        [Fact]
        public void SpawningStopsAtTheObjectiveAndRampsCoolDown()
        {
            using Run r = new Run();
            LevelManager level = r.G.Level;
            int OddsFollowRamps()
            {
                int ramps = Track().Count(o => o.name.Contains("Ramp"));
                Assert.Equal(new Vector2(20, 10) + level.RampCoolDown * ramps, level.ProbabilityOfRamp);
                return ramps;
            }
            Assert.True(OddsFollowRamps() > 0);
            r.Do("key R");
            OddsFollowRamps();
            r.StartSafe();
            r.Do("wait 9.5");
            Assert.InRange(level.CurrentDistance, 250, 299);
            Assert.Equal(300, Track().Max(o => o.transform.position.z));

            using Run endless = new Run();
            endless.Do("call Managers EndlessMode true");
            endless.StartSafe();
            endless.Do("wait 9.5");
            Assert.Contains(Track(), o => o.transform.position.z > 300);
        }

        // The random walk skips disabled and visible types, wraps round to find one, never spawns Fuel, and spawns nothing when none is free.
        [Fact]
        public void SpawnRandomWalksRoundDisabledAndVisibleTypes()
        {
            using Run r = new Run();
            CollectiblesManager c = Singleton<Managers>.Instance.Local.Collectibles;
            Collectible[] all = { c.Refs.Diamonds, c.Refs.Nitro, c.Refs.Shield, c.Refs.Fuel };
            Array.ForEach(all, a => a.SetVisibility(false));
            c.DisabledCollectibles = new[] { eCollectibles.Nitro, eCollectibles.Shield };
            for (int i = 1; i <= 8; i++)
            {
                c.Refs.Diamonds.SetVisibility(false);
                c.SpawnRandom(Vector3.forward * i);
                Assert.Equal(i, c.Refs.Diamonds.transform.position.z);
                Assert.Equal(new[] { true, false, false, false }, all.Select(a => a.MeshRenderer.enabled));
            }
            c.DisabledCollectibles = new eCollectibles[0];
            c.SpawnRandom(Vector3.forward * 50);
            c.SpawnRandom(Vector3.forward * 60);
            c.SpawnRandom(Vector3.forward * 70);
            Assert.Equal(new[] { true, true, true, false }, all.Select(a => a.MeshRenderer.enabled));
            Assert.Equal(new[] { 8f, 50, 60 }, all.Take(3).Select(a => a.transform.position.z).OrderBy(z => z));
            Assert.False(c.SpawnCollectible(eCollectibles.Fuel, Vector3.zero));
        }

        // Only active buttons show; a non-closing button runs its callback and the box stays (the next message waits); a closing one closes.
        [Fact]
        public void MessageBoxClosesOnlyOnClosingButtons()
        {
            using Run r = new Run();
            MessageBox box = Run.Get<MessageBox>("MessageBox");
            int yes = 0, no = 0;
            box.Open("First", new MessageBoxConfig(eMessageBoxButtons.Yes | eMessageBoxButtons.No, eMessageBoxButtons.No)
                .SetYesButtonCallBack(() => yes++).SetNoButtonCallBack(() => no++));
            box.Open("Second");
            Assert.Contains("no button Ok Button", r.Do("wait 0.5", "click Ok Button"));
            r.Do("click Yes Button", "wait 0.5");
            Assert.Equal(1, yes);
            Assert.True(box.IsOpened);
            Assert.Equal("First", box.MessageText.text);
            string o = r.Do("click No Button", "wait 0.5");
            Assert.Equal(1, no);
            Assert.Contains("screen closed MessageBox", o);
            Assert.Equal("Second", box.MessageText.text);
            Assert.Contains("no button Yes Button", r.Do("click Yes Button"));
        }

        // Under 100 m a crash ends the game; from 100 m it offers a continue until MaxContinueAmount is used, then the next crash ends it.
        [Fact]
        public void ContinueNeeds100mAndContinuesLeft()
        {
            using Run r = new Run();
            r.StartSafe();
            r.Do("wait 3.5", "call Car Rotate 0 0 180");
            Assert.InRange(r.G.Level.CurrentDistance, 85, 99);
            string o = r.Do("wait 2.5");
            Assert.DoesNotContain("Screen_Continue2", o);
            Assert.Contains("scene loaded 0", o);

            using Run far = new Run();
            Assert.Contains("screen opened Screen_Continue2", CrashPast100m(far));
            Assert.True(far.G.Level.CurrentDistance >= 100);
            far.Do("click Continue Video Button", "wait 1.5");
            Assert.Equal(GameSettings.Instance.AdsMediation.MaxContinueAmount, far.G.Game.CurrContinuesAmount);
            o = far.Do("call Car Rotate 0 0 180", "wait 2.5");
            Assert.DoesNotContain("screen opened Screen_Continue2", o);
            Assert.Contains("scene loaded 0", o);
        }

        // Game over keeps a higher stored high score.
        [Fact]
        public void GameOverKeepsAHigherHighScore()
        {
            using Run r = new Run();
            r.Data.HighScore = 5000;
            r.StartSafe();
            Assert.Contains("scene loaded 0", r.Do("wait 1", "call Car Rotate 0 0 180", "wait 2.5"));
            Assert.Equal(5000, r.Data.HighScore);
        }

        // A claim before the gift is ready or before the tutorial ends does nothing; with notifications off a claim books no gift reminder.
        [Fact]
        public void GiftClaimNeedsAReadyGiftAndBooksOnlyWhenAllowed()
        {
            using Run r = new Run();
            r.Data.IsTutorialFinished = false;
            r.Do("wait 0.1", "click Gift Button");
            Assert.Equal(default(DateTime), r.Data.GiftTime);
            r.Data.IsTutorialFinished = true;
            r.Data.IsNotificationAllowed = false;
            r.Do("click Gift Button");
            DateTime next = r.Data.GiftTime;
            Assert.True(next > DateTime.Now.AddMinutes(59));
            r.Data.IsNotificationAllowed = true;
            r.Do("wait 0.1", "click Gift Button");
            Assert.Equal(next, r.Data.GiftTime);
            Assert.DoesNotContain(NotificationManager.Scheduled, n => n.Title == "Gift ready");
        }

        // Continuing with too few diamonds keeps the run over and pulses the counter; with enough it takes ContinueDiamondsCost.
        [Fact]
        public void ContinueWithDiamondsNeedsTheCost()
        {
            using Run r = new Run();
            CrashPast100m(r);
            r.Data.Diamonds = 49;
            r.Do("click Continue Diamonds Button", "wait 0.1");
            Assert.Equal(eGameState.PreOver, r.G.Game.GameState);
            Assert.Equal(0, r.G.Game.CurrContinuesAmount);
            Assert.True(Run.Get<Screen_Continue1>("Screen_Continue2").IsOpened);
            Assert.Equal(49, r.Data.Diamonds);
            Assert.True(r.G.HUD.HUDRefs.DiamondsText.rectTransform.localScale.x > 1);
            r.Data.Diamonds = 50;
            r.Do("click Continue Diamonds Button", "wait 0.5");
            Assert.Equal(0, r.Data.Diamonds);
            Assert.Equal(eGameState.Playing, r.G.Game.GameState);
            Assert.False(Run.Get<Screen_Continue1>("Screen_Continue2").IsOpened);
        }
    }
}
