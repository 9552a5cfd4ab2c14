using System.IO;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootCreatesTheSaveSeedsMoneyAndLoadsTheMenu()
    {
        Host.SystemLanguage = SystemLanguage.German;
        Main.AdvertismentEnabled = false;

        Boot();
        Host.Step();

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Saves", "UserInfoOctonauts.binary")));
        Assert.Equal("de", ManagerUser.UserInfo.Language);
        Assert.Equal(Main.InitialMoney, ManagerMoney.Money);
        Assert.False(ManagerUser.UserInfo.Advertisment);
        Assert.NotNull(Desplegable2.Instance);
        Assert.Equal("Main", ManagerScenes.activeScene);
    }
}
