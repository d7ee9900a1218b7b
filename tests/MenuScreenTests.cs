/*
 * Each test drives one menu side screen through the start program's text commands on a fresh Play
 * session. The commands are "click Controller.Method [argument]", "press LABEL" and "wait
 * seconds". Each test then checks the saved SecurePrefs keys, the loaded scenes and the on-screen
 * TMP text. Menu() leaves a player past the first-start GDPR screen, and Restart() saves the prefs
 * and starts the game again on the same save. Some tests set prefs or static flags before the
 * commands that read them, such as MaxSdk.FailNextRewardedAd, UnityPurchasing.PayNextPurchase and
 * MenuController.loadGacha, so that order matters.
 */
using System;
using System.Linq;
using Albeza.UI.CrossPromo;
using Five;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

namespace Follower.Tests;

// The menu and the side screens it opens (settings, GDPR, shop, promos, gacha, cosmetics...), through the start program's commands.
public class MenuScreenTests
{
    /// <summary>
    /// GetSceneByName gives an invalid scene for a name that is not loaded, and its isLoaded is
    /// false, so this also answers false for scenes that were never opened.
    /// </summary>
    static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

    static MenuController.UserInterface UI { get { return MenuController.Instance.userInterface; } }

    /// <summary>
    /// Matches on both the object's name and its direct parent's name, because several labels share
    /// a name such as "Value". First throws when nothing matches, which fails the test rather than
    /// returning null.
    /// </summary>
    static string Text(string parent, string name)
    {
        return UnityEngine.Object.FindObjectsOfType<TMP_Text>().First(t => t.name == name && t.transform.parent.name == parent).text;
    }

    /// <summary>
    /// Joins the three toggle labels in SFX, Music, Vibration order, so "ONOFFOFF" means SFX on,
    /// music off and vibration off.
    /// </summary>
    static string Sound() { return Text("SFX", "Value") + Text("Music", "Value") + Text("Vibration", "Value"); }

    // a player who answered the GDPR screen of the first start
    static Play Menu()
    {
        var play = new Play();
        // The three-second wait lets the start scene bring up the menu and the GDPR screen before
        // AcceptAll is clicked.
        play.Run("wait 3", "click GDPRController.AcceptAll", "wait 1");
        return play;
    }

    // the next start on the same save (Unity writes the prefs on quit)
    static void Restart(Play play)
    {
        // Play.Restart resets the engine loop without a quit, so the prefs are saved here first.
        PlayerPrefs.Save();
        play.Restart();
        play.Run("wait 3");
    }

    [Fact]
    public void GameModeSelectorSavesTheModeAndTheMenuShowsItsBest()
    {
        using (var play = Menu())
        {
            // The click command passes "Solo" as the argument of ToggleGameMode.
            play.Run("click MenuController.GameModeSelector", "wait 1", "click GameModeUIController.ToggleGameMode Solo");
            // Solo is stored as 1; the event test below expects 0 after its classic-mode match is
            // chosen.
            Assert.Equal(1, SecurePrefs.GetInt("user_game_mode"));
            play.Run("click GameModeSelectorController.Back", "wait 2");
            Assert.False(Loaded("GameModeSelector"));
            // The high score label follows the saved mode, with a best of 0 on a new save.
            Assert.Equal("SOLO MODE - BEST : 0", Text("Play", "HighScore"));
        }
    }

    // All maps cost 0 (Map.cs): "too few coins opens the shop" cannot happen, so it is not tested.
    [Fact]
    public void MapsAreBoughtAndEquippedAndTheMenuShowsTheEquippedOne()
    {
        using (var play = Menu())
        {
            play.Run("click MenuController.MapsSelector", "wait 2", "click MapSelectorController.NextMap", "wait 1");
            // Buying the second map both saves its ownership flag and switches the menu's preview
            // to it, as the next assertion shows.
            play.Run("click MapSelectorController.BuyMap", "wait 1");
            Assert.True(SecurePrefs.GetBool("user_map_map_2"));
            Assert.True(MenuController.Instance.maps[1].activeSelf && !MenuController.Instance.maps[0].activeSelf);
            // Going back to the first map and equipping it writes its scene name, so equip and buy
            // are checked separately.
            play.Run("click MapSelectorController.PreviousMap", "click MapSelectorController.EquipMap");
            Assert.Equal("Level1", SecurePrefs.GetString("user_map_scene_name"));
            play.Run("click MapSelectorController.NextMap", "click MapSelectorController.EquipMap", "click MapSelectorController.Back", "wait 2");
            // the next match's GameController loads user_map_scene_name (MenuTests: Play loads the equipped map)
            Assert.Equal("Level2", SecurePrefs.GetString("user_map_scene_name"));
            // The menu preview shows the equipped map, not the last one browsed.
            Assert.True(MenuController.Instance.maps[1].activeSelf && !MenuController.Instance.maps[0].activeSelf);
            Assert.False(Loaded("MapSelector"));
        }
    }

    [Fact]
    public void SettingsToggleTheSoundOpenPrivacyAndCloseTheRemoveAdsPanel()
    {
        using (var play = Menu())
        {
            play.Run("click MenuController.Settings", "wait 2");
            // The label combines fixed text with the store's price string.
            Assert.Equal("REMOVE ADS : $2.99", Text("RemoveAds", "Value"));
            play.Run("click SettingsController.ToggleSFX", "click SettingsController.ToggleBGM", "click SettingsController.ToggleVibration");
            Assert.Equal("OFFOFFOFF", Sound());
            // The label toggles must also reach AudioManager, not just change the text.
            Assert.True(AudioManager.Instance.IsMusicMuted() && AudioManager.Instance.IsSFXMuted());
            play.Run("click SettingsController.HideRemoveAds");
            // HideRemoveAds deactivates the panel's game object rather than unloading the Settings
            // scene.
            Assert.False(SettingsController.Instance.userInterface.panelAds.self.gameObject.activeSelf);
            // "press" finds a button by its label text, not by its bound method.
            play.Run("press PRIVACY", "wait 1");
            Assert.True(Loaded("GDPR"));
            // GDPR is closed with AcceptAll first so that Back acts on the Settings screen.
            play.Run("click GDPRController.AcceptAll", "click SettingsController.Back", "wait 2");
            Assert.False(Loaded("Settings"));
        }
    }

    [Fact]
    public void SoundSettingsSurviveARestart()
    {
        using (var play = Menu())
        {
            // Only music and vibration are switched off, so the restart must bring back a mixed
            // state rather than all-off.
            play.Run("click MenuController.Settings", "wait 2", "click SettingsController.ToggleBGM", "click SettingsController.ToggleVibration");
            Restart(play);
            Assert.True(AudioManager.Instance.IsMusicMuted());
            // SFX was left on and must stay on after the restart.
            Assert.False(AudioManager.Instance.IsSFXMuted());
            play.Run("click MenuController.Settings", "wait 2");
            Assert.Equal("ONOFFOFF", Sound());
        }
    }

    [Fact]
    public void GdprAcceptAllSavesBothConsentsAndHidesTheMenuButton()
    {
        // A bare Play, not Menu(), so the first-start GDPR screen is still up.
        using (var play = new Play())
        {
            play.Run("wait 3");
            Assert.True(Loaded("GDPR"));
            play.Run("press ACCEPT ALL", "wait 1");
            Assert.False(Loaded("GDPR"));
            Assert.True(SecurePrefs.GetBool("albeza_analytics_consent") && SecurePrefs.GetBool("albeza_ads_consent"));
            // With every consent given, the menu's GDPR button is hidden.
            Assert.False(UI.panelGDPR.gameObject.activeSelf);
        }
    }

    [Fact]
    public void GdprTogglesAreSavedSeparatelyAndShownAgain()
    {
        using (var play = new Play())
        {
            // The path enables only the analytics toggle, so ads consent stays off.
            play.Run("wait 3", "press MANAGE DATA SETTINGS", "press NEXT", "click ToggleSetting.Toggle ToggleAnalytics", "press ACCEPT");
            Assert.False(SecurePrefs.GetBool("albeza_gdpr_confirmed")); // not every consent: asked to confirm first
            // Confirming the partial choice is what writes the two consents.
            play.Run("press I UNDERSTAND", "wait 1");
            Assert.True(SecurePrefs.GetBool("albeza_analytics_consent") && !SecurePrefs.GetBool("albeza_ads_consent"));
            Restart(play);
            // After a restart the GDPR screen does not open by itself, but the menu button stays
            // visible because not every consent was given.
            Assert.False(Loaded("GDPR"));
            Assert.True(UI.panelGDPR.gameObject.activeSelf);
            play.Run("click MenuController.ShowGDPR", "wait 1");
            // Reopening the screen restores the toggles from the saved consents.
            Assert.True(GDPRController.Instance.toggleAnalytics.IsOn && !GDPRController.Instance.toggleAds.IsOn);
        }
    }

    [Fact]
    public void ShopListsPacksAndBundlesAnswersUnpaidAndGivesFreeCoinsForAnAd()
    {
        using (var play = Menu())
        {
            play.Run("click MenuController.Shop", "wait 2");
            // The pack's amount is shown with a thousands separator.
            Assert.Equal("1,500", Text("coin.small", "Amount"));
            play.Run("press coin.small", "press BUNDLES", "press STAR BUNDLE");
            // Without PayNextPurchase, neither the coin pack nor the bundle grants anything.
            Assert.Equal(0, UserData.Coins);
            Assert.False(AppController.Instance.IsBundleBought("bundle.star"));
            MaxSdk.FailNextRewardedAd = true;   // an ad that fails to display gives nothing and leaves the next one free to show
            play.Run("click ShopController.FreeCoin", "wait 2");
            Assert.Equal(0, UserData.Coins);
            // After the failed ad, input is enabled again so the player can retry.
            Assert.True(Albeza.AlbezaController.Instance.IsInputEnabled);
            play.Run("click ShopController.FreeCoin", "wait 2");
            // The second ad plays and grants 50 coins.
            Assert.Equal(50, UserData.Coins);
            play.Run("click ShopController.Back", "wait 2");
            Assert.False(Loaded("Shop"));
        }
    }

    [Fact]
    public void PaidPurchasesGrantCoinsAndBundlesOnce()
    {
        using (var play = Menu())
        {
            play.Run("click MenuController.Shop", "wait 2");
            // The flag is set again before the bundle, once for each purchase that should be paid.
            UnityPurchasing.PayNextPurchase = true;
            play.Run("press coin.small", "press BUNDLES");
            Assert.Equal(1500, UserData.Coins);
            UnityPurchasing.PayNextPurchase = true;
            play.Run("press STAR BUNDLE", "wait 1");
            // The bundle adds 5000 to the 1500 from the pack: 1500 + 5000 = 6500.
            Assert.Equal(6500, UserData.Coins);
            Assert.True(AppController.Instance.IsBundleBought("bundle.star"));
            // The bundle also unlocks its two cosmetics.
            Assert.True(Cosmetics.IsUnlocked("cosmetic_28") && Cosmetics.IsUnlocked("cosmetic_22"));
            play.Run("press STAR BUNDLE", "click ShopController.Back", "wait 2", "click MenuController.Shop", "wait 2", "press BUNDLES");
            // A bought bundle is no longer listed, so pressing it only logs the runner's "no
            // active button" message instead of buying again.
            Assert.Contains("no active button named or labelled 'STAR BUNDLE'", play.Log.ToString());
        }
    }

    [Fact]
    public void BundlePromoShowsItsCountdownBuysUnpaidAndCloses()
    {
        using (var play = Menu())
        {
            // A count of three wins is one of the conditions that let the promo open on the next
            // start.
            SecurePrefs.SetInt("rate_total_win", 3);
            // as the menu's return after matches, over 3 minutes into a session (Time.time - LastPromoShown > 180)
            SecurePrefs.SetFloat("LastPromoShown", -181f);
            Restart(play);
            Assert.True(Loaded("BundlePromoWinter2018"));
            // The countdown text starts with days and hours, here just under three days.
            Assert.StartsWith("2D 23H ", Text("Window", "Timer"));
            // An unpaid purchase keeps the promo open and does not mark the bundle as bought.
            play.Run("click BundlePromoController.Purchase", "wait 1");
            Assert.True(Loaded("BundlePromoWinter2018"));
            Assert.False(AppController.Instance.IsBundleBought("bundle.winter2018"));
            play.Run("click BundlePromoController.Close", "wait 1");
            Assert.False(Loaded("BundlePromoWinter2018"));
        }
    }

    [Fact]
    public void BuffAdSavesItsStartAndIsNotOfferedAgainForTenMinutes()
    {
        using (var play = Menu())
        {
            Restart(play); // offered from the second session on
            Assert.True(Loaded("Buff"));
            play.Run("click BuffController.BuffPlayer", "wait 2");
            // The buff start is saved as UTC ticks within a minute of now.
            Assert.InRange(DateTime.UtcNow.Ticks - SecurePrefs.GetLong("user_buff_start"), 0, TimeSpan.TicksPerMinute);
            Assert.False(Loaded("Buff"));
            Restart(play);
            // Within the following ten minutes, a new session does not offer the buff.
            Assert.False(Loaded("Buff"));
            // Moving the start eleven minutes back puts it past the ten-minute gap.
            SecurePrefs.SetLong("user_buff_start", DateTime.UtcNow.AddMinutes(-11).Ticks);
            Restart(play);
            Assert.True(Loaded("Buff"));
            // Offering the buff again clears the saved start to 0.
            Assert.Equal(0, SecurePrefs.GetLong("user_buff_start"));
        }
    }

    [Fact]
    public void StartBiggerAdAddsFollowersToTheNextMatch()
    {
        using (var play = Menu())
        {
            play.Run("click MenuController.StartsBigger", "wait 1");
            // The extra followers are kept in a static field that the next match reads.
            Assert.Equal(10, GameController.additionalFollowerCount);
            // The offer panel is hidden by scaling its x to zero, not by deactivating it.
            Assert.Equal(0f, UI.panelStartsBigger.localScale.x);
        }
    }

    [Fact]
    public void GachaSpinGivesItsReward()
    {
        using (var play = new Play())
        {
            MenuController.loadGacha = true; // as the result screen's free spin leaves it
            play.Run("wait 3", "click GDPRController.AcceptAll", "wait 1");
            // The flag makes the menu open Gacha once GDPR is answered.
            Assert.True(Loaded("Gacha"));
            // Four seconds lets the wheel finish spinning.
            play.Run("click GachaController.Spin", "wait 4");
            var skin = Text("Canvas", "Reward") == "NEW SKIN!"; // the wheel's last slot: a premium cosmetic
            // On a new save the coin reward is the whole balance, so the text must read "+"
            // followed by the total coins.
            if (!skin) Assert.Equal("+" + UserData.Coins + " COINS", Text("Canvas", "Reward"));
            play.Run("click GachaController.Close", "wait 2");
            Assert.False(Loaded("Gacha"));
            // The new-cosmetic popup follows only a skin reward.
            Assert.Equal(skin, Loaded("NewCosmeticPopup"));
        }
    }

    [Fact]
    public void NewCosmeticPopupShowsTheCosmeticOnThePlayer()
    {
        using (var play = new Play())
        {
            MenuController.AddToNewCosmeticQueue("cosmetic_6"); // as a completed mission leaves it
            play.Run("wait 3");
            // The queued popup opens at start even before GDPR is answered.
            Assert.True(Loaded("NewCosmeticPopup"));
            var mesh = NewCosmeticPopupController.Instance.UI.playerMeshes[0].transform;
            // The popup's player model has a child named for the cosmetic's hair mesh.
            Assert.Contains(Enumerable.Range(0, mesh.childCount), i => mesh.GetChild(i).name.StartsWith("hair_6"));
            // GDPR is answered first so that Hide acts on the popup.
            play.Run("click GDPRController.AcceptAll", "click NewCosmeticPopupController.Hide", "wait 2");
            Assert.False(Loaded("NewCosmeticPopup"));
        }
    }

    [Fact]
    public void CosmeticsScreenBuysACoinCosmeticThatTheMenusPlayerWearsAndTooFewCoinsOpenTheShop()
    {
        using (var play = Menu())
        {
            SecurePrefs.SetLong("coins", 60); // coins won in matches
            play.Run("click MenuController.CosmeticSelector", "wait 2");
            // Capped at 40 steps so a missing item cannot loop forever; the buy is then attempted
            // on whatever item is shown.
            for (var i = 0; i < 40 && Text("Canvas", "ItemName") != "COSMETIC 15"; i++) play.Run("click CosmeticsController.NextItem");
            play.Run("click CosmeticsController.BuyItem");
            // The item costs 50, leaving 60 - 50 = 10.
            Assert.Equal(10, UserData.Coins);
            // Buying also equips the item.
            Assert.Equal("cosmetic_15", SecurePrefs.GetString(Global.UserEquippedCosmetic));
            play.Run("click CosmeticsController.NextItem", "click CosmeticsController.BuyItem", "wait 1"); // cosmetic_20: 100 coins
            // Too few coins opens the shop and leaves both the coins and the item unchanged.
            Assert.True(Loaded(Global.SceneShop) && UserData.Coins == 10 && !Cosmetics.IsUnlocked("cosmetic_20"));
            play.Run("click ShopController.Back", "wait 2", "click CosmeticsController.Back", "wait 2");
            Assert.False(Loaded("Cosmetics"));
            var mesh = UI.playerMeshes[0].transform;
            // The menu's player model wears the equipped hair after the screens close.
            Assert.Contains(Enumerable.Range(0, mesh.childCount), i => mesh.GetChild(i).name.StartsWith("hair_15"));
        }
    }

    [Fact]
    public void CosmeticsScreenUnlocksAnAdItemByAnAdShowsMissionItemsLockedAndHidesLockedIapItems()
    {
        using (var play = Menu())
        {
            play.Run("click MenuController.CosmeticSelector", "wait 2");
            var listed = new System.Collections.Generic.List<string>();
            // Names are collected until one repeats, because the list wraps around; 60 steps is
            // the upper bound.
            for (var i = 0; i < 60 && !listed.Contains(Text("Canvas", "ItemName")); i++)
            {
                listed.Add(Text("Canvas", "ItemName"));
                play.Run("click CosmeticsController.NextItem");
            }
            Assert.True(listed.Contains("COSMETIC 11") && listed.Contains("COSMETIC 44")); // a Mission item, an Ad item
            Assert.DoesNotContain("COSMETIC 26", listed); // an IAP item of the shop's bundles
            while (Text("Canvas", "ItemName") != "COSMETIC 11") play.Run("click CosmeticsController.NextItem");
            play.Run("click CosmeticsController.BuyItem");
            // A mission item has no active buy button, so the click only logs the runner's
            // message.
            Assert.Contains("! no active button is bound to CosmeticsController.BuyItem", play.Log.ToString());
            while (Text("Canvas", "ItemName") != "COSMETIC 44") play.Run("click CosmeticsController.NextItem");
            play.Run("click CosmeticsController.BuyItem", "wait 1");
            // The ad item is paid for by a rewarded ad, which the Max stub logs.
            Assert.Contains("Max: rewarded ad watched", play.Log.ToString());
            Assert.True(Cosmetics.IsUnlocked("cosmetic_44") && !Cosmetics.IsUnlocked("cosmetic_11"));
            // Unlocking by ad also equips the item.
            Assert.Equal("cosmetic_44", SecurePrefs.GetString(Global.UserEquippedCosmetic));
        }
    }

    [Fact]
    public void EventRewardShowsTheMissionAndPlaysTheEventsMode()
    {
        using (var play = Menu())
        {
            SecurePrefs.SetInt("user_game_mode", 2); // Stay, chosen before
            // The argument is the event's id.
            play.Run("click MenuController.ShowEventReward winter_2018", "wait 2");
            Assert.Equal("Collect 50 snowmen in classic mode", Text("Mission", "Text"));
            Assert.Equal("0/50", Text("Mission", "Percentage"));
            play.Run("press PLAY", "wait 2");
            // Playing the event switches the saved mode to classic (0), the mode its mission
            // counts in, replacing Stay.
            Assert.Equal(0, SecurePrefs.GetInt("user_game_mode"));
            // Play goes through the Loading scene, as the menu's own Play button does.
            Assert.True(!Loaded("EventReward") && Loaded("Loading"));
        }
    }

    [Fact]
    public void CrossPromoShowsAfterConsentOnTheBareMenuAndRateUsIsAskedOnce()
    {
        using (var play = new Play())
        {
            play.Run("wait 3");
            // No cross promo while the GDPR screen covers the menu.
            Assert.False(Thumbnail.shown);
            play.Run("click GDPRController.AcceptAll", "wait 1");
            Assert.True(Thumbnail.shown);
            play.Run("click MenuController.Settings", "wait 2");
            // The thumbnail is hidden while a side screen is open and shows again once the bare
            // menu returns.
            Assert.False(Thumbnail.shown);
            play.Run("click SettingsController.Back", "wait 2");
            Assert.True(Thumbnail.shown);
            // what a match's end calls on the 10th win (GameController.EndGame), called here: ten won matches would take minutes
            AppController.Instance.ShowRateUs(null);
            play.Run("press Rate");
            // Pressing Rate saves the flag that stops later requests.
            Assert.True(SecurePrefs.GetBool(Global.RatePrefsKey));
            AppController.Instance.ShowRateUs(null);
            // With the flag saved, a second request opens no popup.
            Assert.Null(MNPopup.current);
        }
    }
}
