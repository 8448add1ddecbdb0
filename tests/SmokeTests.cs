using UnityEngine;
using Xunit;

public class SmokeTests : SceneTest
{
    [Fact]
    public void Walks()
    {
        Hero h = Player();
        Engine.Step();
        Engine.SetAxis("Vertical", 1);
        Run(1);
        Assert.True(h.go.transform.position.z > 3, h.go.transform.position.ToString());
        Assert.True(InputManager.isMoving);
        Run(1.2f);
        Assert.False(PlayerManager.isInDanger);
    }
}
