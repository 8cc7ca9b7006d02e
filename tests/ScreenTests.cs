/*
 * Tests the end screen, the delete-data confirmation and the outbound link helpers. EndScene
 * builds a chapter scene with two parts: a Continue button that carries EndScreen and a hint, and
 * an Are You Sure panel whose Delete child carries a button and a label. The link test captures
 * console output, where each opened link is expected as one OpenURL line, and restores standard
 * output afterwards.
 */
using System;
using System.IO;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    static void EndScene()
    {
        Scenes.Chapter();
        GameObject continueButton = Scenes.Make("Continue");
        continueButton.AddComponent<Button>();
        continueButton.AddComponent<EndScreen>().hint = Scenes.Make("Hint");

        GameObject confirm = Scenes.Make("Are You Sure");
        Scenes.Text("Question", confirm.transform);
        GameObject delete = Scenes.Make("Delete", confirm.transform);
        Scenes.Text("Delete Label", delete.transform);
        delete.AddComponent<Button>();
        var sure = confirm.AddComponent<AreYouSureButton>();
        sure.buttonObject = delete;
    }

    [Fact]
    public void TheEndScreenLocksContinueOnTheFirstVisitOnly()
    {
        Scenes.AddAll();
        Engine.AddScene("End Screen", EndScene);
        Engine.Start(4);
        Engine.Frame();
        // On the first visit Continue starts locked and the hint is shown, until
        // UnlockContinueButton enables the button.
        Assert.False(Find<Button>("Continue").interactable);
        Assert.NotNull(GameObject.Find("Hint"));
        Find<EndScreen>("Continue").UnlockContinueButton();
        Assert.True(Find<Button>("Continue").interactable);

        FadeControl fade = UnityEngine.Object.FindFirstObjectByType<FadeControl>();
        // Reloading the same scene gives a second visit, where Continue is interactable from the
        // start and the hint has been removed.
        fade.SetExitToThis();
        fade.FadeOut();
        Engine.Seconds(1.2f);
        Assert.True(Find<Button>("Continue").interactable);
        Assert.Null(GameObject.Find("Hint"));
    }

    [Fact]
    public void TheDeleteConfirmationShowsAndSaysDataDeleted()
    {
        Scenes.AddAll();
        Engine.AddScene("End Screen", EndScene);
        Engine.Start(4);
        Engine.Frame();
        AreYouSureButton sure = Find<AreYouSureButton>("Are You Sure");
        Button delete = Find<Button>("Delete");
        // Before any toggle, the delete button is neither enabled nor interactable.
        Assert.False(delete.enabled || delete.interactable);
        sure.ToggleButtonVisibility();
        Assert.True(delete.enabled && delete.interactable);
        sure.ChangeAreYouSureText();
        Assert.Equal("Data Deleted", Find<TextMeshProUGUI>("Question").text);
        // A second toggle hides the button again.
        sure.ToggleButtonVisibility();
        Assert.False(delete.interactable);
    }

    [Fact]
    public void TheLinksOpenTheirAddresses()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Feedback.OpenFeedbackPage();
            Feedback.EmailDeveloper();
            Feedback.OpenSteamPage();
            Feedback.OpenSteamPageToWishlist();
            Feedback.OpenLink("https://example.org/");
        }
        finally
        {
            // Standard output is restored in finally, so a throwing call does not leave later
            // output going into the captured writer.
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }
        // Empty entries are dropped so the trailing newline adds no item, and the lines follow the
        // order of the calls above.
        string[] opened = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal("OpenURL: https://feedback.example/form", opened[0]);
        Assert.Equal("OpenURL: mailto:contact@developer.example", opened[1]);
        // Only the endings of the two store-page links are checked, and the second one points at
        // the purchase section.
        Assert.EndsWith("/Synchronous/", opened[2]);
        Assert.EndsWith("#game_area_purchase", opened[3]);
        Assert.Equal("OpenURL: https://example.org/", opened[4]);
    }
}
