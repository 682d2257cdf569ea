/*
 * Checks the profile's nickname flow and that the settings screens keep their values. Rename opens
 * editing, sets the input's text and fires onEndEdit, as ending an edit would. Profile builds the
 * profile screen and waits until it shows the current name. The nickname tests follow the change
 * count and the hard balance on the server player. The settings test flips each control, resets
 * the player loop and reads the values back from PrefsStorage and from newly built screens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu.Profile;
using ObvaRix.Mars.Scenes.Menu.Settings;
using ObvaRix.Mars.Scenes.Menu.UserInfo;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// The profile and settings screens: the nickname, and the audio, graphics and controls
    /// settings.
    /// </summary>
    public class ProfileTests : MenuTest
    {
        private static void Rename(ProfileSettingsBehaviour profile, string name)
        {
            Click(Field<Button>(profile, "editButton"));
            var input = Field<InputField>(profile, "userNameInputField");
            input.text = name;
            // Setting the text alone doesn't raise onEndEdit, so the event is invoked with the
            // same name.
            input.onEndEdit.Invoke(name);
        }

        private ProfileSettingsBehaviour Profile()
        {
            var profile = Build<ProfileSettingsBehaviour>();
            Field<InputField>(profile, "userNameInputField").textComponent.gameObject.AddComponent<ContentSizeFitter>();
            // Waiting here keeps a test from renaming before the current name has loaded.
            RunUntil(() => Field<Text>(profile, "userNameText").text == MetaManager.Instance.MetaData.UserName);
            return profile;
        }

        [Fact]
        public void TheNicknameChangesFreeThenForHard()
        {
            var profile = Profile();
            var label = Field<Text>(profile, "userNameText");
            var header = Field<Text>(Build<UserNameReflectorBehaviour>(), "userNameText");

            // Of these three renames only one may count: the two-letter name and the repeat of the
            // shown name must leave the change count where it was.
            Rename(profile, "Ab");
            Rename(profile, label.text);
            Rename(profile, "Marsian");

            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.NicknameChangeCount == 1));
            Assert.Null(OpenPopup("SERVER ERROR"));
            Assert.Equal("Marsian", (string) Player.Data["nickname"]);
            Assert.Equal("Marsian", label.text);
            Assert.Equal("Marsian", header.text);
            // After the free change, the price of the next rename is shown.
            Assert.True(Field<GameObject[]>(profile, "renamePrices")[0].activeSelf);

            var hard = MetaManager.Instance.MetaData.Hard;
            Rename(profile, "Marsian2");
            // A paid rename asks for confirmation first, and the balance then drops by
            // CostForChangeNickname.
            ClickPopup("ARE YOU SURE?", "YES");
            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.UserName == "Marsian2"));
            Assert.Equal(hard - MetaSettings.Settings.CommonSettings.CostForChangeNickname, MetaManager.Instance.MetaData.Hard);
        }

        [Fact]
        public void ATakenNicknameIsRefusedAndTheNameGoesBack()
        {
            var other = ServerStore.Players[0];
            var profile = Profile();
            var name = MetaManager.Instance.MetaData.UserName;

            // Asks for the nickname already held by ServerStore.Players[0].
            Rename(profile, (string) other.Data["nickname"]);

            Assert.True(RunUntil(() => OpenPopup("SERVER ERROR") != null));
            // After the server error, both the label and the server record keep the old name.
            Assert.Equal(name, Field<Text>(profile, "userNameText").text);
            Assert.Equal(name, (string) Player.Data["nickname"]);
        }

        [Fact]
        public void APaidNicknameWithoutEnoughHardOffersTheShop()
        {
            var navigation = Navigation();
            // A change count of 1 means the free change is used up, and 1 hard is too little for
            // the paid one.
            Player.Data["nicknameChangeCount"] = 1;
            SetBalance("hard", 1);
            var profile = Profile();

            Rename(profile, "Marsian");

            Assert.True(navigation.NeedMoreCurrencyPopupBehaviour.IsOpen);
            Click(Field<Button>(navigation.NeedMoreCurrencyPopupBehaviour, "goToShopButton"));
            Assert.True(Field<UiNavogationItemBehaviour>(navigation.ShopNavigationBehaviour, "shopNavigationItem").IsOpen);
        }

        [Fact]
        public void AudioGraphicsAndControlsSettingsAreKept()
        {
            var audio = Build<AudioSettingsScreenBehaviour>();
            var graphics = Build<GraphicsSettingsBehaviour>();
            var controls = Build<ControlsSettingsBehaviour>();

            Click(Field<Toggle>(audio, "soundToggle"));
            Click(Field<Toggle>(audio, "effectsToggle"));
            Click(Field<Toggle>(graphics, "fastToggle"));
            Click(Field<Toggle>(controls, "fixedJoystickToggle"));
            // Setting the slider's value directly raises its value-changed event, as dragging
            // would.
            Field<Slider>(controls, "sesitivityJoystickSlider").value = 7;

            // After the player loop is reset, the values are read from PrefsStorage and from newly
            // built screens that load them again.
            PlayerLoop.Reset();
            Assert.False(PrefsStorage.Instance.SoundEnabled);
            Assert.False(PrefsStorage.Instance.EffectsEnabled);
            Assert.Equal(Quality.Fast, Quality.Current);
            Assert.True(Field<Toggle>(Build<ControlsSettingsBehaviour>(), "fixedJoystickToggle").isOn);
            Assert.Equal(7, PrefsStorage.Instance.SensitivityJoystick);
            Assert.False(Field<Toggle>(Build<AudioSettingsScreenBehaviour>(), "soundToggle").isOn);
        }
    }
}
