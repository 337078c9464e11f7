/*
 * Tests drive the game through a Run object, opened with using in every test. Text commands such
 * as click, wait, show, call, key and tap go to run.Do, and the tests check the text it returns or
 * run.Output, the save in run.Data, and scene objects fetched by name or path with Run.Get.
 * run.Launch relaunches the game and keeps the save. Tests that change process-wide settings (the
 * store's pay flag, GameSettings.Instance, HttpClient.DefaultProxy) put them back in finally
 * blocks so later tests see the defaults. One test runs a loopback TCP listener as an HTTP proxy
 * that answers with a fixed body.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.SimpleAndroidNotifications;
using LorvaTor;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The app around the round: purchases, gift, notifications, about, message box, saving, debug keys,
    /// camera and decor, version fetch, mediator restarts, analytics.
    /// </summary>
    public class AppTests
    {
        /// <summary>The store answers unpaid; paid, 300 diamonds and all cars are granted, and restored.</summary>
        [Fact]
        public void PurchasesGoThroughTheStore()
        {
            using Run run = new Run();
            // Until SetPaysForTest(true) the store reports every purchase as unpaid, so both buys
            // log "not paid" and leave the save as it started: zero diamonds and a single unlocked
            // car.
            string o = run.Do("click CarSelection Button", "wait 0.5", "click Buy Diamonds", "click Buy All Cars");
            Assert.Contains("purchase 300_diamonds: not paid", o);
            Assert.Contains("purchase unlock_all_cars: not paid", o);
            Assert.Equal(0, run.Data.Diamonds);
            Assert.Single(run.Data.CarsUnlocked);
            try
            {
                // The pay setting lives on Store rather than on this Run, so finally turns it off
                // again; a failing assert here would otherwise let later tests buy for free.
                Store.SetPaysForTest(true);
                o = run.Do("click Buy Diamonds", "click Buy All Cars", "show Screen_CarSelection");
                Assert.Contains("purchase 300_diamonds: paid", o);
                Assert.Equal(300, run.Data.Diamonds);
                // Checked against every car the storage lists rather than a fixed count, so adding
                // cars does not break the test.
                Assert.All(run.G.Storage.CarsData, c => Assert.True(run.Data.IsCarUnlocked(c.name)));
                // show lists the screen's buttons in brackets; the "(dimmed)" mark on Buy All Cars
                // is expected once nothing is left to unlock.
                Assert.Contains("[Buy All Cars (dimmed)]", o);
                // Restoring after the paid unlock reports that unlock as restored.
                Assert.Contains("restore: unlock_all_cars restored", run.Do("call Managers RestorePurchases"));
            }
            finally
            {
                Store.SetPaysForTest(false);
            }
        }

        /// <summary>The gift is ready on first launch; claiming restarts its hour and books the reminder.</summary>
        [Fact]
        public void ClaimingTheGiftRestartsTheTimer()
        {
            using Run run = new Run();
            // Fetched once before any command, so the same Image is checked before and after the
            // claim.
            Image glow = Run.Get<Image>("Gift Glow");
            // On a first launch the gift is ready at once: the text reads CLAIM! and the glow is
            // on.
            Assert.Contains("Gift Text: \"CLAIM!\"", run.Do("wait 0.1", "show Gift"));
            Assert.True(glow.enabled);

            string o = run.Do("click Gift Button", "wait 0.1", "show Gift");
            // Claiming sets GiftTime one hour ahead; 0.1 s of game time later the gap is just
            // under 60 minutes, hence the 59 to 60 range.
            Assert.InRange((run.Data.GiftTime - DateTime.Now).TotalMinutes, 59, 60);
            // The countdown shows minutes and seconds, e.g. 59:59 or 59:58 right after the claim;
            // the pattern accepts any 59:5x.
            Assert.Matches("Gift Text: \"59:5\\d\"", o);
            Assert.False(glow.enabled);
            // The reminder is booked at 60.25 minutes, a quarter minute after the one-hour timer
            // runs out, and it also appears in NotificationManager.Scheduled.
            Assert.Contains("notification scheduled 60.25m Gift ready", o);
            Assert.Contains(NotificationManager.Scheduled, n => n.Title == "Gift ready");
        }

        /// <summary>Each launch cancels the reminders and books three, one to three days on.</summary>
        [Fact]
        public void EachLaunchBooksThreeReminders()
        {
            using Run run = new Run();
            // The launch in the constructor and this second launch each log the cancel-and-book
            // block.
            run.Launch();
            string booked = "notifications cancelled\nnotification scheduled 1440m Rampy Ride\nnotification scheduled 2880m Rampy Ride\nnotification scheduled 4320m Rampy Ride\n";
            // Carriage returns are stripped so the block matches with either line ending; Split
            // returns one more piece than there are matches, so two launches give three pieces and
            // a count of 2.
            Assert.Equal(2, run.Output.Replace("\r", "").Split(booked).Length - 1);
            // Only three reminders remain, so the second launch's cancel removed the first
            // launch's three; 1440, 2880 and 4320 minutes are 24, 48 and 72 hours.
            Assert.Equal(new[] { 1440.0, 2880, 4320 }, NotificationManager.Scheduled.Select(n => n.Delay.TotalMinutes));
        }

        /// <summary>The about screen opens the website and the store pages of the studio's three other games.</summary>
        [Fact]
        public void AboutScreenOpensTheWebsiteAndStorePages()
        {
            // GameSettings.Instance is shared by all tests, so the link and the list are saved
            // here and restored in finally.
            GameSettings.AboutSettings about = GameSettings.Instance.About;
            string link = about.WebsiteLink;
            GameSettings.GameStoreInfo[] games = new[] { "one", "two", "three" }
                .Select(id => new GameSettings.GameStoreInfo { AndroidStoreId = "com.test." + id, iOSStoreId = id }).ToArray();
            try
            {
                about.WebsiteLink = "https://studio.test/";
                // The new entries go after any already in the list; the Store, Store 2 and Store 3
                // buttons are expected to open these three.
                about.PelteNixList.AddRange(games);
                using Run run = new Run();
                string o = run.Do("call Screen_About Open", "wait 0.5", "click Website", "click Store", "click Store 2", "click Store 3");
                // The trailing newline makes each check match the whole logged url, not the start
                // of a longer one.
                Assert.Contains("open url https://studio.test/\n", o);
                // Play Store urls are built from the Android id alone; the iOS id is set but not
                // checked.
                Assert.All(games, g => Assert.Contains("open url https://play.google.com/store/apps/details?id=" + g.AndroidStoreId + "\n", o));
            }
            finally
            {
                // Only the three added entries are removed, so whatever the list held before
                // stays.
                about.PelteNixList.RemoveAll(g => games.Contains(g));
                about.WebsiteLink = link;
            }
        }

        /// <summary>A message that comes while the box is open waits until Ok closes the first.</summary>
        [Fact]
        public void MessageBoxQueuesMessages()
        {
            using Run run = new Run();
            // The second Open arrives while the first message is still showing, so after 0.5 s
            // only the first text is on screen.
            string o = run.Do("call MessageBox Open \"First\"", "call MessageBox Open \"Second\"", "wait 0.5", "show MessageBox");
            Assert.Contains("Message Text: \"First\"", o);
            Assert.Contains("[Ok Button]", o);
            o = run.Do("click Ok Button", "wait 0.5", "show MessageBox");
            // The first box must log its close before the box reopens; IndexOf returns -1 for a
            // missing line, which falls outside the 0 to open-index range and fails the check.
            Assert.InRange(o.IndexOf("screen closed MessageBox"), 0, o.IndexOf("screen opened MessageBox"));
            Assert.Contains("Message Text: \"Second\"", o);
            o = run.Do("click Ok Button", "wait 0.5");
            // Once the queue is empty, Ok closes the box and IsOpened turns false.
            Assert.Contains("screen closed MessageBox", o);
            Assert.False(Run.Get<MessageBox>("MessageBox").IsOpened);
        }

        /// <summary>Progress survives a relaunch; launches are counted and the first launch time stays.</summary>
        [Fact]
        public void ProgressIsKeptAcrossLaunches()
        {
            using Run run = new Run();
            DateTime first = run.Data.GameLaunchTime;
            Assert.Equal(1, run.Data.GameLaunch);
            // A fresh save records its first launch as now, within one minute.
            Assert.InRange((DateTime.Now - first).TotalMinutes, 0, 1);
            // Debug key D adds 1000 diamonds, the amount checked after the relaunch.
            run.Do("key D");
            run.Launch();
            Assert.Equal(1000, run.Data.Diamonds);
            Assert.Equal(2, run.Data.GameLaunch);
            // The launch counter goes up, but the first launch time stays as it was.
            Assert.Equal(first, run.Data.GameLaunchTime);
            // The HUD in the relaunched scene shows the saved total.
            Assert.Contains("Diamonds Text: \"1000\"", run.Do("show HUD"));
        }

        /// <summary>Debug keys and editor buttons: restart, nitro, shield, diamonds, god and endless mode, explode.</summary>
        [Fact]
        public void DebugKeysAndEditorButtonsWork()
        {
            using Run run = new Run();
            // Q turns nitro on, E turns the shield on and D adds 1000 diamonds.
            run.Do("key Q", "key E", "key D");
            Assert.True(run.Car.PowerUp_Nitro.IsActive);
            Assert.True(run.Car.PowerUp_Shield.IsActive);
            Assert.Equal(1000, run.Data.Diamonds);

            // R reloads scene 0; the new round has no power-ups and no ignored collision between
            // layers 10 and 9.
            Assert.Contains("scene loaded 0", run.Do("key R"));
            Assert.False(run.Car.PowerUp_Nitro.IsActive || run.Car.PowerUp_Shield.IsActive || Physics.GetIgnoreLayerCollision(10, 9));

            string o = run.Do("call Managers SetGodMode", "call Managers EndlessMode true", "call Managers LogLevelBasedData",
                "call Car Activate", "call \"Models/Red Car\" Explode false");
            // God mode shows up as Physics ignoring collisions between layers 10 and 9.
            Assert.True(Physics.GetIgnoreLayerCollision(10, 9));
            Assert.True(run.Car.PowerUp_Nitro.IsActive);
            // Explode false on the red car model plays the explosion sound and turns its exploded
            // model on.
            Assert.Contains("sfx Exploding", o);
            Assert.True(Run.Get<ExplodingObject>("Models/Red Car").ExplodedModel.activeSelf);

            // With endless mode on, the car goes past 320 m, beyond level 1's 300 m objective, yet
            // the round stays in Playing and CurrentLevel stays 0.
            o = run.Do("tap", "wait 14");
            Assert.True(run.G.Level.CurrentDistance > 320);
            Assert.Equal(eGameState.Playing, run.G.Game.GameState);
            Assert.Equal(0, run.Data.CurrentLevel);
            Assert.DoesNotContain("Screen_LevelComplete", o);
        }

        /// <summary>The camera keeps its gap, closer at speed; background, decor and the image toggle change.</summary>
        [Fact]
        public void CameraBackgroundAndDecorMove()
        {
            using Run run = new Run(2);
            Transform camera = Run.Get<CameraBehaviour>("Main Camera").transform;
            Material background = Run.Get<EnvironmentManager>("Environment").BackgroundMaterial;
            Transform sun = Run.Get<Transform>("Sun"), clouds = Run.Get<Transform>("Clouds"), decorCamera = Run.Get<Transform>("Decor Camera");
            Light fire = Run.Get<Light>("Fire Light");
            // The starting values are read 0.1 s in, before the round begins.
            run.Do("wait 0.1");
            // Before the start the camera sits 8 units behind the car, checked to one decimal
            // place.
            Assert.Equal(8, run.Car.transform.position.z - camera.position.z, 1);
            Color color = background.GetColor("_Color1");
            Quaternion sunRotation = sun.rotation;
            Vector3 cloudsAt = clouds.position, decorAt = decorCamera.position;
            float intensity = fire.intensity;

            run.StartSafe();
            run.Do("wait 2");
            // Two seconds into the round the gap has grown to between 8.5 and 8.7.
            Assert.InRange(run.Car.transform.position.z - camera.position.z, 8.5f, 8.7f);
            run.Do("wait 2", "key Q", "wait 2.2");
            // Key Q starts nitro; 2.2 s later the gap has shrunk below 7.5.
            Assert.True(run.Car.transform.position.z - camera.position.z < 7.5f);
            // Each value is compared with its copy from before the start, so any change over the
            // six seconds passes.
            Assert.NotEqual(color, background.GetColor("_Color1"));
            Assert.NotEqual(sunRotation, sun.rotation);
            // The clouds drift toward +x and the decor camera moves toward +z.
            Assert.True(clouds.position.x > cloudsAt.x && decorCamera.position.z > decorAt.z);
            Assert.NotEqual(intensity, fire.intensity);

            Image on = Run.Get<Image>("On Image"), off = Run.Get<Image>("Off Image");
            // One Toggle call leaves the on image active and the off image inactive.
            run.Do("call ImageToggle Toggle");
            Assert.True(on.gameObject.activeSelf && !off.gameObject.activeSelf);
        }

        /// <summary>The version is fetched (through a proxy on this machine) and handed to the callback.</summary>
        [Fact]
        public void FacebookVersionIsFetched()
        {
            // Port 0 lets the system choose a free port; the chosen port is read back from
            // LocalEndpoint to build the proxy url.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // DefaultProxy applies to the whole process, so the old value is kept and restored in
            // finally.
            IWebProxy proxy = HttpClient.DefaultProxy;
            string request = null;
            using CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            // The fake proxy accepts one connection, stores the request text from a single read
            // and replies; the 10 s token ends the accept or the read if no request arrives.
            Task.Run(async () =>
            {
                using TcpClient client = await listener.AcceptTcpClientAsync(timeout.Token);
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[4096];
                request = Encoding.ASCII.GetString(buffer, 0, await stream.ReadAsync(buffer, timeout.Token));
                // Content-Length 5 matches the five-byte body 1.2.3, and Connection: close ends
                // the response.
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 5\r\nConnection: close\r\n\r\n1.2.3"), timeout.Token);
            });
            try
            {
                // With this proxy set, the game's GET goes to the loopback listener instead of the
                // network.
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
                using Run run = new Run();
                run.Do("call WWWHelper GetFacebookVersion");
                // The reply arrives in real time, so each pass sleeps 50 ms and then runs 0.02 s
                // of game time; the loop stops after 100 passes, about five seconds.
                for (int i = 0; i < 100 && !run.Output.Contains("callback "); i++)
                {
                    Thread.Sleep(50);
                    run.Do("wait 0.02");
                }
                Assert.Contains("callback 1.2.3\n", run.Output);
                // A request sent through a proxy names the full url in its request line, so the
                // captured text starts with GET and the absolute address.
                Assert.StartsWith("GET http://www.gamestudio.example/Version.txt ", request);
            }
            finally
            {
                listener.Stop();
                HttpClient.DefaultProxy = proxy;
            }
        }

        /// <summary>Both mediators restart: the SDK's reloads the main scene, the project's loads scene 0.</summary>
        [Fact]
        public void MediatorsRestartTheLevel()
        {
            using Run run = new Run();
            // Both mediators run in turn against the same Run, and each first starts a round so
            // there is a moving car to reset.
            foreach (IMediator mediator in new IMediator[] { new MediatorSDK(), new MediatorProject() })
            {
                run.Do("tap", "wait 0.5");
                CarBehaviour car = run.Car;
                mediator.RestartLevel();
                Assert.Contains("scene loaded 0", run.Do("wait 0.1"));
                // The reload creates a new car object, back at z 0 with the game in Ready.
                Assert.NotSame(car, run.Car);
                Assert.Equal(eGameState.Ready, run.G.Game.GameState);
                Assert.Equal(0, run.Car.transform.position.z, 1);
            }
        }

        /// <summary>Opening car selection and the video diamonds reward log analytics events.</summary>
        [Fact]
        public void CarSelectionLogsAnalytics()
        {
            using Run run = new Run();
            string o = run.Do("click CarSelection Button", "wait 0.5", "click Video Diamonds Reward");
            // Opening car selection logs one owned car and no videos watched.
            Assert.Contains("analytics CarSelection Opened Cars: 1 TotalVideosWatched: 0\n", o);
            // The video reward raises the video count to 1 and reports the 30-diamond total.
            Assert.Contains("analytics CarSelection VideoDiamondsReward Cars: 1 TotalVideosWatched: 1 TotalDiamonds: 30\n", o);
        }
    }
}
