using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
    [Fact]
    public void FirstStartSignsUpAndSecondStartLogsInToTheSameAccount()
    {
        Load("Loading");
        Assert.NotNull(HelloBmob.mbu);
        var id = HelloBmob.mbu.objectId;
        Assert.Equal(1, PlayerPrefs.GetInt("ALREADYSIGN"));
        Assert.Equal(HelloBmob.manager.myaccount, At("Canvas/FindAccount/InputField").GetComponent<UnityEngine.UI.InputField>().text);

        HelloBmob.mbu = null;
        Load("Loading");
        Assert.Equal(id, HelloBmob.mbu.objectId);
        Assert.Empty(EngineLoop.exceptions);
    }
}
