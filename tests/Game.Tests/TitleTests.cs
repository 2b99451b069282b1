/*
 * Drives the title screen through a GameSession by passing scripted commands such as "wait 15" and
 * "tap <object>" to Run, then checks the returned text for panels, buttons and labels. Some tests
 * also check the master data files under persistentDataPath, the active scene, or account values
 * read back through Account and Read. Each test builds its own session in a using declaration, so
 * the session is disposed when the test ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Tests;

public class TitleTests
{
    /// <summary>
    /// The downloaded master data files are looked for in a Data folder under
    /// Application.persistentDataPath.
    /// </summary>
    private static string MasterFile(string name) => Path.Combine(Application.persistentDataPath, "Data", name);

    [Fact]
    public void NewAccountLogsInIsCreatedAndDownloadsTheData()
    {
        using var game = new GameSession();
        // The 15-second wait lets the title finish loading before the touch, and the download
        // prompt panel appears only after that touch.
        Assert.Contains("[AssetMessage_Panel]", game.Run("wait 15", "tap touchButton_Obj"));
        Assert.NotNull(game.Account());

        // Accepting the prompt should write both master files and move the game out of the Title
        // scene.
        game.Run("tap OK_Button");
        Assert.True(File.Exists(MasterFile("Master_Data_Char.txt")));
        Assert.True(File.Exists(MasterFile("MasterDataManager_character_data.txt")));
        Assert.NotEqual("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DecliningTheDownloadBringsTheTitleButtonsBack()
    {
        using var game = new GameSession();
        // Cancelling should bring back the title buttons and remove the prompt, with no file
        // written and the scene still Title.
        string shown = game.Run("wait 15", "tap touchButton_Obj", "tap Cancel_Button");
        Assert.Contains("[button] touchButton_Obj", shown);
        Assert.DoesNotContain("[AssetMessage_Panel]", shown);
        Assert.False(File.Exists(MasterFile("Master_Data_Char.txt")));
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ANewInstallShowsTheTitleAndTheDownloadPromptInWords()
    {
        using var game = new GameSession();
        Assert.Contains("Touch_Text: Touch to start", game.Run("wait 15"));
        // Only the text up to the opening parenthesis is matched, so whatever follows it does not
        // affect the result.
        Assert.Contains("Message_Text: New game data must be downloaded (", game.Run("tap touchButton_Obj"));
    }

    [Fact]
    public void TheTitleShowsItsWordsAgainAfterTheSaveIsCleared()
    {
        using var game = new GameSession();
        game.Run("wait 15", "tap clearSaveButton_Obj", "tap OK_Button");
        Assert.Contains("Touch_Text: Touch to start", game.Run("wait 15"));
    }

    [Fact]
    public void ServerDownShowsTheRetryDialogAndRetrySendsAgain()
    {
        // With boot off, the server can be stopped before the player boots, so the first wait
        // shows the no-network dialog.
        using var game = new GameSession(boot: false);
        game.Server.Stop();
        game.Player.Boot();
        Assert.Contains("No network connection.", game.Run("wait 15"));

        game.Server.Start();
        // After the server starts again, OK on that dialog retries, and the touch then reaches the
        // download prompt.
        string shown = game.Run("tap OK_Button", "tap touchButton_Obj");
        Assert.Contains("[AssetMessage_Panel]", shown);
        Assert.NotNull(game.Account());
    }

    [Fact]
    public void TitleButtonsOpenNewsServersAndAnswerTheFailedAccountSwitch()
    {
        using var game = new GameSession();
        Assert.Contains("[Popup_News]", game.Run("wait 15"));
        Assert.Contains("[Popup_ChoiceServer]", game.Run("tap serverButton_Obj"));
        Assert.Contains("The account could not be switched or bound.", game.Run("tap accountButton_Obj"));
    }

    [Fact]
    public void ClearingTheSaveAsksForTheDownloadAgain()
    {
        using var game = new GameSession();
        game.Run("wait 15", "tap touchButton_Obj", "tap OK_Button");
        Assert.True(File.Exists(MasterFile("Master_Data_Char.txt")));
        // After the restart the master file is already on disk, so the prompt seen later can only
        // come from clearing the save.
        game.Restart();

        game.Run("wait 15", "tap clearSaveButton_Obj", "tap OK_Button", "wait 15");
        Assert.Contains("[AssetMessage_Panel]", game.Run("tap touchButton_Obj"));
    }

    [Fact]
    public void APickedServerIsShownAndLoggedInto()
    {
        using var game = new GameSession();
        // The tapped entry is the one this test expects to be server 2, and it is confirmed by the
        // ServerId read back after the touch.
        string shown = game.Run("wait 15", "tap serverButton_Obj", "tap server_obj(Clone)@2");
        Assert.Contains("Server_Text: 2 Second Server", shown);
        Assert.DoesNotContain("[Popup_ChoiceServer]", shown);
        game.Run("tap touchButton_Obj");
        Assert.Equal("2", game.Read(a => a.ServerId));
    }
}
