/*
 * Fills the fixed captions of the menu scene once, when Start runs. Each serialized Text
 * reference, assigned in the Inspector, gets the string that _.GetString returns for an English
 * key, and most of those strings are upper-cased. The class keeps no state besides these
 * references, and only Start writes to them, so a label is not refreshed if its returned string
 * changes later. Only actionsFilterText is checked for null, so every other reference and every
 * array element must be assigned before the scene starts. A few labels join a looked-up word with
 * text written in code, such as a count, a colon or a rich-text colour tag.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu
{
    /// <summary>
    /// Ui text behaviour.
    /// </summary>
    public class UiTextBehaviour : MonoBehaviour
    {
        #region Variables

        //Titles
        [Header("Titles")]
        [SerializeField]
        Text customizeTitleText;
        /// <summary>
        /// Like every title here, this one takes its lookup upper-cased; its key is "Armory", not
        /// "Collection".
        /// </summary>
        [SerializeField]
        Text collectionTitleText;
        [SerializeField]
        Text shopTitleText;
        [SerializeField]
        Text settingsTitleText;
        [SerializeField]
        Text profileTitleText;
        [SerializeField]
        Text levelUpTitleText;
        [SerializeField]
        Text leaderboardTitleText;
        [SerializeField]
        Text tutorialTitleText;
        //Main 
        [Header("Main")]
        [SerializeField]
        Text playText;
        [SerializeField]
        Text tapToCustomizeText;
        [SerializeField]
        Text soloModeText;
        [SerializeField]
        Text duoModeText;
        //Collection
        [Header("Collection")]
        [SerializeField]
        Text firstAndKitText;
        [SerializeField]
        Text youHaveKitText;
        [SerializeField]
        Text cardsAllText;
        [SerializeField]
        Text collectionLevelTitleText;
        [SerializeField]
        Text collectionLevelInfoText;
        //Shop
        [Header("Shop")]
        [SerializeField]
        Text specialNameText;
        [SerializeField]
        Text goldNameText;
        [SerializeField]
        Text moneyNameText;
        [SerializeField]
        Text chestsNameText;
        [SerializeField]
        Text suppliesNameText;
        [SerializeField]
        Text goldFilterText;
        [SerializeField]
        Text moneyFilterText;
        [SerializeField]
        Text chestsFilterText;
        [SerializeField]
        Text suppliesFilterText;
        /// <summary>
        /// This reference is optional. It is the only one Start checks for null, so it may be left
        /// empty in the Inspector and its "Special" label is then skipped without stopping the rest
        /// of Start.
        /// </summary>
        [SerializeField]
        Text actionsFilterText;
        //Settings
        [Header("Settings")]
        [SerializeField]
        Text soundText;
        [SerializeField]
        Text effectsText;
        [SerializeField]
        Text musicText;
        [SerializeField]
        Text accountText;
        [SerializeField]
        Text graphicsSettingsText;
        [SerializeField]
        Text fastSettingText;
        [SerializeField]
        Text normalSettingText;
        [SerializeField]
        Text improvedSettingText;
        [SerializeField]
        Text autoSettingText;
        /// <summary>
        /// This notice, like fixedJoystickNoticeText, keeps the casing _.GetString returns, while
        /// the short setting labels around it are upper-cased.
        /// </summary>
        [SerializeField]
        Text autoSettingNotice;
        [SerializeField]
        Text controlsSettingTitleText;
        [SerializeField]
        Text fixedJoystickText;
        [SerializeField]
        Text fixedJoystickNoticeText;
        [SerializeField]
        Text sensitivityJoystickText;
        [SerializeField]
        Text sensitivitySlowText;
        /// <summary>
        /// This label shares the "Fast" key with fastSettingText, so changing that key's value
        /// changes both labels.
        /// </summary>
        [SerializeField]
        Text sensitivityFastText;
        //Card info
        [Header("Card Info")]
        [SerializeField]
        Text unavailableText;
        [SerializeField]
        Text weaponStatsText;
        [SerializeField]
        Text classText;
        [SerializeField]
        Text damageText;
        [SerializeField]
        Text rateOfFireText;
        [SerializeField]
        Text accuracyText;
        [SerializeField]
        Text rangeText;
        /// <summary>
        /// This label is filled from the "Battle speed" key, not from a "Handling" key.
        /// </summary>
        [SerializeField]
        Text handlingText;
        /// <summary>
        /// Every element receives the same upper-cased "Upgrade" string. An empty array leaves
        /// nothing to set, but a null element throws and stops the rest of Start.
        /// </summary>
        [SerializeField]
        Text[] upgradeText;
        [SerializeField]
        Text notEnoughCardsText;
        [SerializeField]
        Text craftCostText;
        //Level up
        [Header("Level Up")]
        [SerializeField]
        Text reachedLevel;
        [SerializeField]
        Text rewardsText;
        [SerializeField]
        Text continueButtonText;
        //Qupup need more currency
        [Header("Need More Currency Popup")]
        [SerializeField]
        Text needMoreCurrencyPopupTitleText;
        [SerializeField]
        Text needMoreCurrencyPopupBodyText;
        [SerializeField]
        Text needMoreCurrencyPopupButtonText;
        //Popup skip time
        [Header("Skip time Popup")]
        [SerializeField]
        Text skipPopupTitle;
        [SerializeField]
        Text skipOpenNowButtonText;
        /// <summary>
        /// This label shows the fixed prefix "-30 " before the looked-up "Min" word; the number is
        /// written in code and is not taken from any data.
        /// </summary>
        [SerializeField]
        Text skipTimeButtonText;
        //Buy box popup
        [Header("Buy Box Popup")]
        [SerializeField]
        Text buyBoxBucksText;
        [SerializeField]
        Text buyBoxBlueprintsText;
        [SerializeField]
        Text buyBoxContaintsText;
        [SerializeField]
        Text buyBoxUncommonText;
        [SerializeField]
        Text buyBoxRareText;
        //Open box
        [Header("Open Box")]
        [SerializeField]
        Text wactchAdText;
        /// <summary>
        /// This label gets two lines: the "Get" word, a line break, then "Free cards" wrapped in a
        /// colour tag. The colour only shows if rich text is enabled on this Text.
        /// </summary>
        [SerializeField]
        Text freeCardText;
        [SerializeField]
        Text tapToOpenText;
        [SerializeField]
        Text tapToNextCardText;
        [SerializeField]
        Text tapToCloseText;
        [SerializeField]
        Text skipAllText;
        //Leaderboard
        [Header("Leaderboard")]
        [SerializeField]
        Text worldText;
        [SerializeField]
        Text countryText;
        [SerializeField]
        Text weeklyText;
        /// <summary>
        /// This label holds the "Place" string, while statisticText holds "Rating"; keep that
        /// pairing in mind when editing keys.
        /// </summary>
        [SerializeField]
        Text ratingText;
        [SerializeField]
        Text nameText;
        [SerializeField]
        Text levelText;
        [SerializeField]
        Text statisticText;
        //Starter pack popup
        [Header("Starter Pack")]
        [SerializeField]
        Text spBannerTitleText;
        [SerializeField]
        Text spLayoutTitleText;
        /// <summary>
        /// This field is declared with the starter pack texts but is filled in the shop step of
        /// Start, from the same lookup as specialNameText.
        /// </summary>
        [SerializeField]
        Text spLayoutInfoText;
        [SerializeField]
        Text spIncludesText;
        [SerializeField]
        Text spChestText;
        [SerializeField]
        Text spMedpacksText;
        [SerializeField]
        Text spShirtText;
        [SerializeField]
        Text enterNameText;

        //Daily reward
        [Header("Daily Reward")]
        [SerializeField]
        Text dailyRewardsTitleText;
        [SerializeField]
        Text dailyRewardsInfo1Text;
        [SerializeField]
        Text dailyRewardsInfo2Text;
        /// <summary>
        /// Start writes exactly indexes 0 to 6, so the array needs at least seven elements. With
        /// fewer it throws IndexOutOfRangeException and the labels after it stay unset; an eighth
        /// or later element keeps its authored text.
        /// </summary>
        [SerializeField]
        Text[] daysText;
        [SerializeField]
        Text dailyRewardsTapToCloseText;
        [SerializeField]
        Text getInGameText;

        // Starter pack
        [Header("Starter Pack")]
        [SerializeField]
        Text starterPackTitleText;
        [SerializeField]
        Text starterPackNoticeText;
        [SerializeField]
        Text starterPackShirtText;
        [SerializeField]
        Text starterPackMedkitText;
        [SerializeField]
        Text starterPackChestTitleText;
        [SerializeField]
        Text starterPackChestInfo1Text;
        [SerializeField]
        Text starterPackChestInfo2Text;
        [SerializeField]
        Text starterPackValueText;
        [SerializeField]
        Text starterPackTimerText;

        // Wheel
        [Header("Wheel")]
        [SerializeField]
        Text wheelTitle;
        [SerializeField]
        Text wheelYouWon;
        [SerializeField]
        Text wheelSpinAgain;
        /// <summary>
        /// Each element gets the same upper-cased "Get reward" string; a null element throws and
        /// stops Start.
        /// </summary>
        [SerializeField]
        Text[] wheelGetRewardTexts;

        // Friends

        [Header("Friends")]

        [Header("RejectInvitePopup")]
        [SerializeField]
        Text friendInviteTitleText;
        /// <summary>
        /// The Friends and RejectInvitePopup headers both sit on friendInviteTitleText. Headers
        /// only label fields in the Inspector and have no effect at runtime.
        /// </summary>
        [SerializeField]
        Text friendOkayButtonText;

        [Header("RequestPopup")]
        [SerializeField]
        Text friendNewInviteTitleText;
        [SerializeField]
        Text friendNopeButtonText;
        [SerializeField]
        Text friendSureButtonText;

        [Header("AddFriendPopupLayout")]
        [SerializeField]
        Text friendNewTitleText;
        [SerializeField]
        Text friendAddButtonText;
        [SerializeField]
        Text friendAddOkayButtonText;
        [SerializeField]
        Text friendAddRetryButtonText;
        [SerializeField]
        Text friendCodeText;
        [SerializeField]
        Text friendEnterCodePlaceholderText;
        /// <summary>
        /// This message is set without ToUpper, so it keeps the casing of the returned string.
        /// </summary>
        [SerializeField]
        Text notEnoughCharactersText;

        [Header("FriendsListLayoutPrefab")]
        [SerializeField]
        Text friendAddNewFriendText;
        [SerializeField]
        Text friendTitleViewText;
        [SerializeField]
        Text friendColumNameText;
        [SerializeField]
        Text friendColumLevelText;
        [SerializeField]
        Text friendColumRatingText;
        [SerializeField]
        Text cancelInviteToPartyText;


        [Header("Coop Mode")]
        [SerializeField]
        Text coopModeTitleText;
        [SerializeField]
        Text coopModeBodyText;
        [SerializeField]
        Text coopModeRandomText;
        [SerializeField]
        Text coopModeFriendText;

        #endregion


        #region Unity methods

        /// <summary>
        /// Start runs once, before this component's first Update. The assignments run top to bottom
        /// with no recovery, so a missing reference or a failing lookup throws and leaves every
        /// later label with its authored text.
        /// </summary>
        void Start ()
        {
            // The ToUpper() overload without arguments uses the current culture, so how looked-up
            // strings are upper-cased follows the device's culture settings.
            customizeTitleText.text =  _.GetString("Customization").ToUpper();
            collectionTitleText.text = _.GetString("Armory").ToUpper();
            shopTitleText.text =       _.GetString("Shop").ToUpper();
            settingsTitleText.text =   _.GetString("Settings").ToUpper();
            profileTitleText.text =    _.GetString("Profile").ToUpper();
            levelUpTitleText.text =    _.GetString("Level Up").ToUpper();
            leaderboardTitleText.text =_.GetString("Leaderboard").ToUpper();
            tutorialTitleText.text = _.GetString("Tutorial").ToUpper();

            playText.text =            _.GetString("Play").ToUpper();
            tapToCustomizeText.text =  _.GetString("Tap to customize").ToUpper();
            soloModeText.text =        _.GetString("Solo").ToUpper();
            duoModeText.text =         _.GetString("Duo").ToUpper();

            firstAndKitText.text =     _.GetString("First aid kit").ToUpper();
            youHaveKitText.text =      _.GetString("You have").ToUpper();
            cardsAllText.text =        _.GetString("All").ToUpper();
            collectionLevelTitleText.text = _.GetString("Collection level").ToUpper();
            // Long explanatory sentences such as this one are not upper-cased and keep whatever
            // casing the lookup returns.
            collectionLevelInfoText.text =  _.GetString("Aquire more blueprints to raise your collection's level. Gain access to more blueprints with each collection's level");

            // In this chained assignment, one lookup's result is stored in both labels, so
            // specialNameText and spLayoutInfoText always match. The next four lines pair each
            // shop name with its filter label the same way.
            specialNameText.text =     spLayoutInfoText.text = _.GetString("Limited time offer").ToUpper();
            goldNameText.text =        goldFilterText.text = _.GetString("Gold").ToUpper();
            moneyNameText.text =       moneyFilterText.text = _.GetString("Money").ToUpper();
            chestsNameText.text =      chestsFilterText.text = _.GetString("Chests").ToUpper();
            suppliesNameText.text =    suppliesFilterText.text = _.GetString("Consumables").ToUpper();
            // This is the only null guard in Start: a missing filter label is skipped instead of
            // throwing.
            if(null!= actionsFilterText)
                actionsFilterText.text = _.GetString("Special").ToUpper();

            soundText.text =           _.GetString("Sound").ToUpper();
            effectsText.text =         _.GetString("Effects").ToUpper();
            musicText.text =           _.GetString("Music").ToUpper();
            accountText.text =         _.GetString("Account").ToUpper();
            graphicsSettingsText.text =_.GetString("Graphics").ToUpper();
            fastSettingText.text =     _.GetString("Fast").ToUpper();
            normalSettingText.text =   _.GetString("Normal").ToUpper();
            improvedSettingText.text = _.GetString("Improved").ToUpper();
            autoSettingText.text =     _.GetString("Defaults").ToUpper();
            controlsSettingTitleText.text = _.GetString("Controls").ToUpper();
            fixedJoystickText.text =   _.GetString("Fixed joystick").ToUpper();
            sensitivityJoystickText.text = _.GetString("Joystick sensitivity").ToUpper();
            sensitivitySlowText.text = _.GetString("Slow").ToUpper();
            // This uses the same "Fast" key as fastSettingText above.
            sensitivityFastText.text = _.GetString("Fast").ToUpper();
            fixedJoystickNoticeText.text =  _.GetString("Enable to fix joystick positions");
            autoSettingNotice.text = _.GetString("Reset to default graphics settings suitable for your device");

            weaponStatsText.text =     _.GetString("Weapon Stats").ToUpper();
            classText.text =           _.GetString("Class").ToUpper();
            damageText.text =          _.GetString("Damage").ToUpper();
            rateOfFireText.text =      _.GetString("Rate of fire").ToUpper();
            accuracyText.text =        _.GetString("Accuracy").ToUpper();
            rangeText.text =           _.GetString("Range").ToUpper();
            handlingText.text =        _.GetString("Battle speed").ToUpper();
            craftCostText.text =       _.GetString("Craft cost").ToUpper();
            // The loop sets every upgrade button label from one lookup per element, each time
            // calling _.GetString again.
            foreach(Text textItem in upgradeText)
                textItem.text =        _.GetString("Upgrade").ToUpper();
            notEnoughCardsText.text =  _.GetString("Not enough blueprints").ToUpper();

            reachedLevel.text =        _.GetString("You have reached").ToUpper();
            rewardsText.text =         _.GetString("Rewards").ToUpper();
            continueButtonText.text =  _.GetString("Continue").ToUpper();

            needMoreCurrencyPopupTitleText.text = _.GetString("Not enough").ToUpper();
            needMoreCurrencyPopupBodyText.text = _.GetString("Do you want to purchase more?").ToUpper();
            needMoreCurrencyPopupButtonText.text = _.GetString("Go to shop").ToUpper();

            // This sentence is not upper-cased, unlike the card stat labels above it.
            unavailableText.text =      _.GetString("You can recieve this blueprint by finding it in a supply crate");

            skipPopupTitle.text =      _.GetString("Do you want skip time?").ToUpper();
            skipOpenNowButtonText.text =_.GetString("Open now").ToUpper();
            // Only "Min" is looked up and upper-cased; the "-30 " prefix is concatenated before it
            // unchanged.
            skipTimeButtonText.text =  "-30 "+_.GetString("Min").ToUpper();

            buyBoxBucksText.text =     _.GetString("Bucks").ToUpper();
            buyBoxBlueprintsText.text =_.GetString("Blueprints").ToUpper();
            buyBoxContaintsText.text = _.GetString("Contains at least").ToUpper();
            buyBoxUncommonText.text =  _.GetString("Uncommon").ToUpper();
            buyBoxRareText.text =      _.GetString("Rare").ToUpper();

            wactchAdText.text =        _.GetString("Watch ads").ToUpper();
            // If the lookups return "Get" and "Free cards", the label reads GET, a newline, then
            // FREE CARDS inside the colour tag. The tag is added after ToUpper, so its own text is
            // not upper-cased.
            freeCardText.text =        _.GetString("Get").ToUpper()+"\n<color='#ffd200'>"+_.GetString("Free cards").ToUpper()+"</color>";
            tapToOpenText.text =       _.GetString("Tap chest to open").ToUpper();
            tapToNextCardText.text =   _.GetString("Tap to show next card").ToUpper();
            tapToCloseText.text =      _.GetString("Tap to close").ToUpper();
            skipAllText.text =         _.GetString("Skip all").ToUpper();

            worldText.text = _.GetString("World").ToUpper();
            countryText.text = _.GetString("Country").ToUpper();
            weeklyText.text = _.GetString("Weekly").ToUpper();
            // ratingText shows the "Place" string, and statisticText two lines below shows
            // "Rating".
            ratingText.text = _.GetString("Place").ToUpper();
            nameText.text = _.GetString("Nickname").ToUpper();
            levelText.text = _.GetString("Level").ToUpper();
            statisticText.text = _.GetString("Rating").ToUpper();

            // Both starter pack titles receive the result of a single lookup through chained
            // assignment.
            spBannerTitleText.text = spLayoutTitleText.text =  _.GetString("Starter pack").ToUpper();
            // The colon is appended after ToUpper, so it is never part of the lookup key.
            spIncludesText.text =      _.GetString("Includes").ToUpper()+":";
            spChestText.text =         _.GetString("Veteran's box").ToUpper();
            // The quantity 50 is written in code, while only the word comes from the lookup.
            spMedpacksText.text =      "50 "+_.GetString("Medpacks").ToUpper();
            spShirtText.text =         _.GetString("Exclusive t-shirt").ToUpper();

            enterNameText.text =       _.GetString("Enter name").ToUpper();

            dailyRewardsTitleText.text = _.GetString("Daily rewards").ToUpper();
            dailyRewardsInfo1Text.text = _.GetString("Log in every day").ToUpper();
            dailyRewardsInfo2Text.text = _.GetString("And get rewards").ToUpper();
            dailyRewardsTapToCloseText.text = _.GetString("Tap to close").ToUpper(); 
            // i runs from 0 to 6 and the shown day number is i + 1. So daysText[0] ends with " 1"
            // and daysText[6] with " 7"; only the word "Day" comes from the lookup and is
            // upper-cased.
            for(int i=0; i<7; i++){
                daysText[i].text =       _.GetString("Day").ToUpper()+" "+(i+1);            
            }
            getInGameText.text =       _.GetString("Get in game").ToUpper();

            // This reuses the "Starter pack" key from the banner labels above for the second group
            // of starter pack texts.
            starterPackTitleText.text =       _.GetString("Starter pack").ToUpper();
            starterPackNoticeText.text =      _.GetString("Exclusive one time offer").ToUpper();
            starterPackShirtText.text =       _.GetString("Exclusive t-shirt").ToUpper();
            starterPackMedkitText.text =      _.GetString("Medpacks").ToUpper();
            starterPackChestTitleText.text =  _.GetString("Сhest").ToUpper();
            starterPackChestInfo1Text.text =  _.GetString("Contains at least").ToUpper();
            // Here the count 10 is part of the lookup key itself, unlike the "50 " medpack prefix,
            // which is built in code.
            starterPackChestInfo2Text.text =  _.GetString("10 rare cards").ToUpper();
            starterPackValueText.text =       _.GetString("Value").ToUpper();
            // As with spIncludesText, the trailing colon is appended outside the lookup.
            starterPackTimerText.text =      _.GetString("Offer ends in").ToUpper()+":";

            wheelTitle.text =          _.GetString("Spin the wheel").ToUpper();
            wheelYouWon.text =         _.GetString("You won").ToUpper();
            wheelSpinAgain.text =      _.GetString("Spin again").ToUpper();
            foreach(Text textItem in wheelGetRewardTexts){
                textItem.text =        _.GetString("Get reward").ToUpper();
            }

            friendInviteTitleText.text =  _.GetString("Invite friend").ToUpper();
            friendOkayButtonText.text =   _.GetString("Okay").ToUpper();

            // The three labels at 462, 466 and 474 all use the "Add new friend" key.
            friendNewInviteTitleText.text =   _.GetString("Add new friend").ToUpper();
            friendNopeButtonText.text =   _.GetString("Nope").ToUpper();
            friendSureButtonText.text =   _.GetString("Sure").ToUpper();

            friendNewTitleText.text =   _.GetString("Add new friend").ToUpper();
            friendAddButtonText.text =   _.GetString("Invite").ToUpper();
            friendAddOkayButtonText.text =   _.GetString("Okay").ToUpper();
            friendAddRetryButtonText.text =   _.GetString("Retry").ToUpper();
            friendCodeText.text =   _.GetString("Friend code").ToUpper();
            friendEnterCodePlaceholderText.text =   _.GetString("Enter friend code...").ToUpper();
            notEnoughCharactersText.text =   _.GetString("You have entered not enough characters");

            friendAddNewFriendText.text =  _.GetString("Add new friend").ToUpper();
            friendTitleViewText.text =  _.GetString("Friends").ToUpper();
            friendColumNameText.text =  _.GetString("Name").ToUpper();
            friendColumLevelText.text =  _.GetString("Level").ToUpper();
            friendColumRatingText.text =  _.GetString("Rating").ToUpper();

            cancelInviteToPartyText.text =  _.GetString("Cancel").ToUpper();

            coopModeTitleText.text =  _.GetString("Choose a partner").ToUpper();
            // The body sentence keeps its returned casing, while the surrounding title and choice
            // labels are upper-cased.
            coopModeBodyText.text =  _.GetString("Choose who you want to play with");
            coopModeRandomText.text =  _.GetString("Random").ToUpper();
            coopModeFriendText.text =  _.GetString("Friend").ToUpper();
        }
        #endregion
    }
}
