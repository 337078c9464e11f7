using System;
using Xunit;
using Xunit.Abstractions;
namespace Game.Tests
{
    public class RuleTests
    {
        readonly ITestOutputHelper o;
        public RuleTests(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Explore()
        {
            using Run r = new Run();
            r.Do("call Managers SetGodMode", "call Managers EndlessMode true", "tap", "wait 4.5", "call Car Rotate 0 0 180", "wait 2.5", "key D", "click \"Continue Diamonds Button\"", "wait 1");
            for (int i = 0; i < 10; i++)
            {
                if (i == 1) r.Do("call Car Rotate 0 0 180");
                r.Session.Frames(1);
                o.WriteLine($"{r.G.Game.GameState} pos {r.Car.transform.position.y} {r.Car.transform.position.z} rot {r.Car.transform.eulerAngles.x} {r.Car.transform.eulerAngles.z} t {r.Car.OverturnedCheck.transform.position.y} over {r.Car.OverturnedCheck.IsActive} ground {r.Car.GroundCheck.IsActive} shield {r.Car.PowerUp_Shield.IsActive} kin {r.Car.Rigidbody.isKinematic}");
            }
        }
    }
}
