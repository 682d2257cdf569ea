/*
 * Shows the player's invite code and copies it to the clipboard on tap. The base reflector passes
 * the code to UpdateCode, and after a copy the confirmation text stays for three seconds before
 * the prompt comes back.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Behaviours.Reflectors;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Scenes.Menu.Messages;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends
{
    public class InvateCodeBehaviour : MetaReflectorBehaviour
    {
        [SerializeField] private Text codeText;
        [SerializeField] private Text infoText;
        [SerializeField] private Button copyCodeButton;
        
        private const string ActiveColor = "#FFBE26";
        private const string NotActiveColor = "#999999";
        
        /// <summary>
        /// Unity calls Reset in the editor to fill in default references from components on the
        /// same GameObject.
        /// </summary>
        private void Reset()
        {
            codeText = GetComponent<Text>();
            copyCodeButton = GetComponent<Button>();
        }
        
        private void Start()
        {
            copyCodeButton.OnClickAsObservable().Subscribe(_ => CopyText()).AddTo(this);
            // Hands the base class selectors for Code and registers UpdateCode as the handler that
            // receives the value.
            Init<string>(x => x.Code, x => x.Code, UpdateCode);
        }

        private void CopyText()
        {
            UniClipboard.SetText(Data.Code);
            infoText.text = "Code was copy".GetString().ToUpper();
            infoText.color = ActiveColor.TryParseColor();
            // Keeping the button disabled until the timer fires stops repeated taps from stacking
            // several restore timers.
            copyCodeButton.interactable = false;
 
 
            Observable.Timer(TimeSpan.FromSeconds(3)).Subscribe(x => {
                infoText.text = "Tap to copy code".GetString().ToUpper();
                infoText.color = NotActiveColor.TryParseColor();
                copyCodeButton.interactable = true;
            });
        }

        private void UpdateCode(string code)
        {
            codeText.text = $"{"Your code".GetString().ToUpper()}: {code}";
            // Restores the prompt text but not its color; the color is set only by the copy timer.
            infoText.text = "Tap to copy code".GetString().ToUpper();
        }
    }
}
