using System.Collections.Generic;
using MimeDex.EventSystem;
using UnityEngine;
using Xunit;

public class LocalisationTests : SceneTest
{
    [Fact]
    public void TermsResolveUnderPrefixSharedSpecialAndPlatformKeys()
    {
        DemoScene.Build("<event><page/></event>");
        TranslationManager text = new GameObject("Sign").AddComponent<TranslationManager>();
        text.Prefix = "Demo";
        text.UsedKeys = new[] { "Greeting", "Yes" };
        List<string> errors = new List<string>();
        Application.LogCallback watch = (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
        Application.logMessageReceived += watch;

        Assert.Equal(new List<string> { "Hello, traveller", "Yes" }, text.StringByIndex);
        Assert.Equal("UI/Shared/Yes", TranslationManager.LastKey);
        Assert.Equal("She said \"wait\"", text["Demo/Q1/S1"]);
        Assert.Equal("Continue", text["UI/Shared/Continue"]);
        Assert.Equal("Missing Key \"Nope\"", text["Nope"]);
        Assert.Equal("Missing Key \"UI/Nope\"", text["UI/Nope"]);
        Assert.Equal("InteractMouse", TranslationManager.TranslationByPlatform(text, "Interact"));
        Assert.Equal("Yes", TranslationManager.TranslationByPlatform(text, "Yes"));
        IControl.Mode = IControl.Modes.Joypad;
        Assert.Equal("Interact", TranslationManager.TranslationByPlatform(text, "Interact"));
        Input.SetJoystickNames("Pad");
        Assert.Equal("InteractController", TranslationManager.TranslationByPlatform(text, "Interact"));
        IControl.Mode = IControl.Modes.MouseJoypad;
        Assert.Equal("Interact", TranslationManager.TranslationByPlatform(text, "Interact"));
        Application.logMessageReceived -= watch;
        Assert.Equal(new[] { "Missing Translation: Demo/Nope and fallback UI/Shared/Nope", "Missing Translation: UI/Nope" },
            errors);

        List<string> changes = new List<string>();
        TranslationManager.LanguageChangedDelegate changed = changes.Add;
        TranslationManager.LanguageChanged += changed;
        TranslationManager.CurrentLanguage = "Spanish";
        TranslationManager.CurrentLanguage = "Spanish";
        TranslationManager.LanguageChanged -= changed;
        Assert.Equal(new[] { "Spanish" }, changes);
        Assert.Equal("Hola, viajero", text["Greeting"]);
    }
}
