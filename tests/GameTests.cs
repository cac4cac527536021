/*
 * Plays the game's scenes headlessly by handing text commands (load, pref, wait, click, walk, tap,
 * slide, key) to Commands.Run, then checks object state, PlayerPrefs, Time, QualitySettings and
 * the URLs and quit flag Application recorded. PlayerPrefs and Host are static and shared by every
 * test, so the constructor puts them back to a known state before each test, and the assembly
 * attribute runs the tests one at a time so no two tests touch that state together. Play, Price
 * and ReturnCarts bundle command sequences that several tests repeat. A test may call Play again
 * to reload GamePlay and start the level afresh in the same run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as a player does, through the example's scenes and commands, and reads the
/// objects' state, PlayerPrefs and what Application recorded.
/// </summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. Clearing
    /// PlayerPrefs stops one test's saved level, cash or volume from leaking into the next, and
    /// emptying Urls keeps the store-link count exact.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        Host.Log = line => { };
        Host.Urls.Clear();
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
            Commands.Run(line);
    }

    static GameObject Obj(string name) => Commands.Find(name);
    static bool Active(string name) => Obj(name).activeInHierarchy;
    static string Text(string name) => Obj(name).GetComponent<Text>().text;
    static Color ColorOf(string name) => Obj(name).GetComponent<Image>().color;

    /// <summary>Loads the level and closes its objective, as the player starts it.</summary>
    static void Play(int level) => Run("pref LevelNo " + level, "load GamePlay", "wait 3", "click GameManager onCloseObjective");

    static void Completed() => Assert.True(Active("LevelCompleteDialouge"));

    /// <summary>Types the digits, presses clear the given number of times, then equals.</summary>
    static void Price(string digits, int clears = 0)
    {
        foreach (char digit in digits)
            Run("click Player onDigitEnter " + digit);
        for (int i = 0; i < clears; i++)
            Run("click Player onClear");
        Run("click Player onEqual");
    }

    /// <summary>
    /// Each cart is fetched at places i and taken to Dropplaces i, for i = 0, 1 and 2. The final
    /// two-second wait gives the level time to react to the last drop.
    /// </summary>
    static void ReturnCarts()
    {
        for (int i = 0; i < 3; i++)
            Run("walk Player places" + i, "walk Player Dropplaces" + i);
        Run("wait 2");
    }

    [Fact]
    public void MainMenuSettingsSetQualityAndSaveTheVolumeOnClose()
    {
        Run("load MainMenu");
        // On first load the test expects quality level 4, with button Qbtns0 marked red. After
        // OnLow it expects level 0, with Qbtns2 red and Qbtns0 white again.
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal(Color.red, ColorOf("Qbtns0"));
        Assert.Equal(1f, PlayerPrefs.GetFloat("volume"));
        Run("click MainMenuManager OnSetting", "slide volumeSlider 0.3", "click MainMenuManager OnLow", "wait 0.1");
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(Color.red, ColorOf("Qbtns2"));
        Assert.Equal(Color.white, ColorOf("Qbtns0"));
        // Moving the slider alone must not save. The 0.3 only reaches PlayerPrefs once the
        // settings panel is closed.
        Assert.Equal(1f, PlayerPrefs.GetFloat("volume"));
        Run("click MainMenuManager OnQualityExit", "wait 2");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("volume"));
        Assert.False(Active("quality"));
    }

    [Fact]
    public void MainMenuPlayAsksForSelection()
    {
        Run("load MainMenu", "click MainMenuManager OnPlay", "wait 0.6");
        Assert.True(Active("loading"));
        Run("wait 2");
        Assert.Equal("Selection", Host.SceneName);
    }

    [Fact]
    public void MainMenuExitDialogQuitsAndStoreLinksOpen()
    {
        Run("load MainMenu", "key Escape");
        Assert.True(Active("exit"));
        Run("click MainMenuManager OnNo", "wait 1");
        Assert.False(Active("exit"));
        Run("click MainMenuManager OnMoreApps", "click MainMenuManager OnRateUs", "wait 0.5");
        // Counts the store URLs Application recorded: one for more apps and one for rate us.
        // Neither click should request a quit.
        Assert.Equal(2, Host.Urls.Count(url => url.StartsWith("https://play.google.com/store/apps/")));
        Assert.False(Host.QuitRequested);
        Run("click MainMenuManager OnYes");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void VolumeSetToZeroStaysZeroAtTheNextStart()
    {
        Run("load MainMenu", "click MainMenuManager OnSetting", "slide volumeSlider 0", "click MainMenuManager OnQualityExit", "wait 2");
        // Reloading in the same test keeps PlayerPrefs, because only the constructor clears them.
        // The saved 0 must therefore be read back as 0 and not replaced by the default volume of
        // 1.
        Run("load MainMenu");
        Assert.Equal(0f, Obj("volumeSlider").GetComponent<Slider>().value);
        Assert.Equal(0f, Camera.main.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void ObjectiveIsTypedAndClosingItStartsTheTimerAndControls()
    {
        Run("pref LevelNo 0", "load GamePlay");
        // Play is halted while the objective is shown, and the close button stays unusable until
        // the text has been typed out.
        Assert.Equal(0, Time.timeScale);
        Assert.False(Obj("objectiveClose").GetComponent<Button>().interactable);
        Run("wait 3");
        Assert.Equal("Widthdraw some money from Atm", Text("objectiveText"));
        Assert.True(Obj("objectiveClose").GetComponent<Button>().interactable);
        Assert.False(Active("joyStick"));
        // The timer reads 2:59 before the objective closes, and one second of play after closing
        // brings it to 2:58.
        Assert.Equal("2:59", Text("timerObj"));
        Run("click GameManager onCloseObjective", "wait 1");
        Assert.Equal("2:58", Text("timerObj"));
        Assert.True(Active("joyStick") && Active("touchPad"));
        Run("wait 1");
        Assert.False(Active("objectives"));
    }

    [Fact]
    public void CashMachineLevelWithdrawsAndCompletes()
    {
        Play(0);
        Run("walk Player atmTag");
        Assert.True(Active("atmPanel"));
        // Types the PIN the level shows as its hint, one digit per click.
        foreach (char digit in Text("hint"))
            Run("click Player enterCode " + digit);
        Run("click Player Enter", "click Player EnterAmount 500", "click Player Enter", "wait 3");
        Completed();
        Assert.Equal("500 $", Text("cash"));
        Assert.Equal(500, PlayerPrefs.GetInt("cash"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevels"));
    }

    [Fact]
    public void CashMachineRejectsAWrongPinAndAmountsOutOfRange()
    {
        Play(0);
        Run("walk Player atmTag");
        string pin = Text("hint");
        // Changes only the first digit so the PIN is surely wrong: a PIN starting with 1 gets a 2
        // there, and any other gets a 1. For example, 1234 becomes 2234 and 5678 becomes 1678.
        foreach (char digit in (pin[0] == '1' ? "2" : "1") + pin.Substring(1))
            Run("click Player enterCode " + digit);
        Run("click Player Enter");
        Assert.True(Active("msg"));
        Assert.Equal("", Text("codeField"));
        Run("click Player enterCode 1", "click Player Exit");
        // Five digits are typed. The assertion expects the field to hold four, so ClearCode then
        // leaves the first three.
        foreach (char digit in pin + "7")
            Run("click Player enterCode " + digit);
        Run("click Player ClearCode");
        Assert.Equal(pin.Substring(0, 3), Text("codeField"));
        Run("click Player enterCode " + pin[3], "click Player Enter");
        Assert.True(Active("amountField"));
        // Both 100 and 3500 must be rejected, and no money is handed out for either; 3000 must be
        // accepted.
        Run("click Player EnterAmount 100", "click Player Enter");
        Assert.True(Active("range"));
        Run("click Player EnterAmount 3500", "click Player Enter");
        Assert.True(Active("range"));
        Assert.False(Active("money"));
        Run("click Player EnterAmount 500", "click Player otherAmount");
        // As with the PIN, "30000" is typed and one clear is expected to leave "3000".
        foreach (char digit in "30000")
            Run("click Player enterCode " + digit);
        Run("click Player ClearCode");
        Assert.Equal("3000", Text("amountField"));
        Run("click Player EnterAmount 3000", "click Player Enter");
        Assert.False(Active("range"));
        Assert.True(Active("money"));
        // An empty Enter after the withdrawal takes nothing off, and the next amount is taken.
        Run("click Player Enter", "click Player EnterAmount 500", "click Player Enter");
        Assert.Equal("Balance76500", Text("balanceField"));
    }

    [Fact]
    public void ShoppingLevelPicksTwoItemsWithTheCart()
    {
        Play(1);
        Run("walk Player cartPick", "walk Player rightWali");
        Assert.NotEqual(Color.white, Obj("things0").GetComponent<MeshRenderer>().material.color);
        Run("tap things0", "wait 3");
        Assert.Equal(Color.white, Obj("things0").GetComponent<MeshRenderer>().material.color);
        Run("walk Player LeftWali", "tap things1", "wait 3", "walk Player Destination", "wait 2");
        Completed();
    }

    [Fact]
    public void CartTakesAnItemThatMeetsIt()
    {
        Play(1);
        Run("walk Player cartPick");
        // The item is enlarged before it meets the cart, so the scale check proves that the cart
        // sets the scale back to 1 and does not just keep it.
        Obj("things0").transform.localScale = new Vector3(2, 2, 2);
        Run("walk things0 cart");
        Assert.Same(Obj("cart").transform, Obj("things0").transform.parent);
        Assert.Equal(1f, Obj("things0").transform.localScale.x);
    }

    [Fact]
    public void IKControlPutsTheHandsOnTheTargetsTheLevelSets()
    {
        Play(1);
        Run("walk Player cartPick", "walk Player rightWali", "tap things0");
        var goals = Obj("Player").GetComponent<Animator>().goals;
        Assert.Equal(Obj("things0").transform.position, goals[AvatarIKGoal.RightHand].position);
        Assert.Equal(Obj("cartHand1").transform.position, goals[AvatarIKGoal.LeftHand].position);
        Assert.Equal(1f, goals[AvatarIKGoal.LeftHand].weight);
    }

    [Fact]
    public void BillingLevelTakesBothPricesAndCharges()
    {
        Play(2);
        Assert.True(Active("touchPad"));
        Assert.False(Active("joyStick"));
        // After nine seconds the first item's price, 100$, is expected on the till.
        Run("wait 9");
        Assert.Equal("100$", Text("cartThings2"));
        // "1000" with one clear enters 100. The second onEqual moves on to the next item, whose
        // price is 150$.
        Price("1000", 1);
        Run("click Player onEqual");
        Assert.Equal("150$", Text("cartThings2"));
        Price("15000", 2);
        Run("click Player onOk", "wait 4");
        Completed();
        Assert.Equal(0, PlayerPrefs.GetInt("cash"));
    }

    [Fact]
    public void TillFailsOnAWrongPriceOrCancelAndPlusAddsToTheSum()
    {
        Play(2);
        Run("wait 9");
        // Entering 150 for the item priced 100 must fail the level. Each later Play reloads the
        // scene for a fresh attempt.
        Price("150");
        Assert.True(Active("LevelFailedDialouge"));
        Play(2);
        Run("wait 9", "click Player onCancel");
        Assert.True(Active("LevelFailedDialouge"));
        Play(2);
        Run("wait 9");
        Price("100");
        Price("150");
        // Adding 5 with plus changes the sum away from the correct total, so Ok must not complete
        // the level.
        Run("wait 0.1", "click Player onDigitEnter 5", "click Player onOperatorEnter +", "click Player onOk", "wait 4");
        Assert.False(Active("LevelCompleteDialouge"));
    }

    [Fact]
    public void ShelvingLevelPlacesThreeItems()
    {
        Play(3);
        string[] sides = { "Right", "Left", "Right" };
        for (int i = 0; i < 3; i++)
            Run("walk Player " + sides[i], "tap thingsOnFloor" + i, "wait 2", "walk Player thingsForDemo" + i, "tap thingsForDemo" + i, "wait 1");
        Run("wait 2");
        Completed();
    }

    [Fact]
    public void PicksFromAfarShowTheMessageAndDoNotPick()
    {
        Play(3);
        // thingsForDemo0 is tapped without walking to it. The message must show and the item must
        // not appear on the rack.
        Run("walk Player Right", "tap thingsOnFloor0", "wait 2", "tap thingsForDemo0");
        Assert.True(Active("msg"));
        Run("wait 2");
        Assert.False(Active("thingsOnReck0"));
        Play(7);
        Run("walk Player places0", "tap onFloor0");
        Assert.True(Active("msg"));
        Run("wait 2");
        Assert.True(Active("onFloor0"));
        Assert.False(Active("onHand"));
    }

    [Fact]
    public void FridgeLevelOpensTheDoorsAndStocksThreeBottles()
    {
        Play(4);
        Run("walk Player right", "walk Player frigeDoorStep", "tap frigeDoorDemo0", "wait 4", "tap frigeDoorDemo1", "wait 4");
        // The fridge doors are opened first. Then each bottle is taken from the cart and placed at
        // its demo spot in the fridge.
        for (int i = 0; i < 3; i++)
            Run("walk Player cart", "tap thingOnCart" + i, "wait 1", "walk Player frigeDoorStep", "tap thingForDemo" + i, "wait 1");
        Run("wait 3");
        Completed();
    }

    [Fact]
    public void ThiefLevelEndsWhenTheGuardCatchesTheThief()
    {
        Play(5);
        // After seven seconds the thief's controller is expected to be running; reaching the thief
        // and waiting ends the level.
        Run("wait 7");
        Assert.True(Obj("thief").GetComponent<thiefController>().enabled);
        Run("walk Player thief", "wait 7");
        Completed();
    }

    [Fact]
    public void CartsLevelReturnsThreeCarts()
    {
        Play(6);
        ReturnCarts();
        Completed();
    }

    [Fact]
    public void TrashLevelPutsTheGarbageInTheBox()
    {
        Play(7);
        Run("walk Player places0", "walk Player onFloor0", "tap onFloor0", "wait 2", "walk Player onDemo0", "tap onDemo0", "wait 3");
        Completed();
    }

    [Fact]
    public void SecondShoppingLevelPicksTwoPizzas()
    {
        Play(8);
        Run("walk Player rightWali", "wait 0.5");
        // Near the shelf the pizza is expected to have grown past its normal scale within half a
        // second.
        Assert.True(Obj("things0").transform.localScale.x > 1);
        Run("tap things0", "wait 2", "tap things1");
        Assert.True(Active("OnHand1"));
        Run("wait 2", "walk Player Destination", "wait 2");
        Completed();
    }

    [Fact]
    public void SecondBillingLevelEndsTheGame()
    {
        Play(9);
        Run("wait 9");
        // "1400" with one clear enters 140, and "10000" with two clears enters 100. The last level
        // shows the final dialog with 1260$.
        Price("1400", 1);
        Run("click Player onEqual");
        Price("10000", 2);
        Run("click Player onOk", "wait 4");
        Assert.True(Active("LevelCompleteDialougeFinal"));
        Assert.Equal("1260$", Text("cashText"));
    }

    [Fact]
    public void TimeUpOpensTheVideoDialogOnceAndFailsWhenUntouched()
    {
        Play(2);
        // The video dialog must not be up 89 seconds after the objective closes but must be up by
        // 90.5. Six seconds later, without a touch, the level fails and the dialog is gone.
        Run("wait 89");
        Assert.False(Active("watchVideoDialouge"));
        Run("wait 1.5");
        Assert.True(Active("watchVideoDialouge"));
        Run("wait 6");
        Assert.True(Active("LevelFailedDialouge"));
        Assert.False(Active("watchVideoDialouge"));
        Play(2);
        Run("wait 90.5", "click GameManager onLaterVid", "wait 1");
        Assert.True(Active("LevelFailedDialouge"));
        // onLaterVid must play the dialog's dialogOut state and then fail the level.
        Assert.Equal("dialogOut", Obj("watchVideoDialouge").GetComponent<Animator>().state);
    }

    [Fact]
    public void WatchingTheVideoGivesTheLevelTimeAgain()
    {
        Play(2);
        Run("wait 91", "click GameManager watchVideoButton time");
        Assert.False(Active("watchVideoDialouge"));
        // Watching the video resets the timer to 1:30 and the time bar to full. Six more seconds
        // bring the timer to 1:24, and the level does not fail.
        Assert.Equal("1:30", Text("timerObj"));
        Assert.True(Active("touchPad"));
        Run("wait 6");
        Assert.False(Active("LevelFailedDialouge"));
        Assert.Equal("1:24", Text("timerObj"));
        Assert.Equal(1f, Obj("timeBar").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void PauseStopsTheTimerAndExitNoClosesTheDialog()
    {
        Play(0);
        Run("click GameManager OnPause", "wait 2");
        Assert.Equal("Level 1", Text("levelText"));
        // Two seconds paused leave the timer at 2:59. One second after resuming it reads 2:58.
        Assert.Equal("2:59", Text("timerObj"));
        Run("click GameManager OnResume", "wait 1");
        Assert.Equal("2:58", Text("timerObj"));
        Run("click GameManager OnExit");
        Assert.True(Active("ExitDialouge"));
        Run("click GameManager OnNo", "wait 1");
        Assert.False(Active("ExitDialouge"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ReplayingALevelUnlocksNothingAndASecondOutcomeChangesNothing()
    {
        // With eight levels already unlocked, completing level 6 must not change the count. A
        // failure reported after completion must not open the failed dialog.
        PlayerPrefs.SetInt("UnlockedLevels", 8);
        Play(6);
        ReturnCarts();
        Assert.Equal(8, PlayerPrefs.GetInt("UnlockedLevels"));
        Run("click GameManager LevelFailed true");
        Assert.False(Active("LevelFailedDialouge"));
    }

    [Fact]
    public void NextLoadsTheFollowingLevelRestartTheSameAndHomeTheMenu()
    {
        Play(6);
        ReturnCarts();
        // Keeps the current manager so a scene reload can be seen as a new instance. The implicit
        // bool check fails for a destroyed object.
        GameManager first = GameManager.obj;
        Run("click GameManager OnNext", "wait 2.1");
        // Next from level 6 saves LevelNo 7. Restart reloads that same level, and Home returns to
        // the main menu.
        Assert.Equal(7, PlayerPrefs.GetInt("LevelNo"));
        Assert.True(GameManager.obj && GameManager.obj != first);
        Assert.True(Active("level7"));
        GameManager second = GameManager.obj;
        Run("click GameManager reStart", "wait 2.1");
        Assert.True(GameManager.obj && GameManager.obj != second);
        Assert.True(Active("level7"));
        Run("click GameManager OnHome", "wait 2.1");
        Assert.Equal("MainMenu", Host.SceneName);
    }
}
