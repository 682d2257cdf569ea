// Stand-in for PaperPlaneTools' rate box (rate-us prompt): Show hands an Alert to the registered adapter (the
// game's own popup), unless the player already rated or refused; with no adapter nothing is shown.
using System;

namespace PaperPlaneTools
{
    public interface IAlertPlatformAdapter
    {
        void SetOnDismiss(Action action);

        void Show(Alert alert);

        void Dismiss();

        void HandleEvent(string name, string value);
    }

    public class AlertButton
    {
        public AlertButton(string title, Action handler)
        {
            Title = title;
            Handler = handler;
        }

        public string Title { get; private set; }

        public Action Handler { get; private set; }
    }

    public class Alert
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public AlertButton PositiveButton { get; set; }

        public AlertButton NeutralButton { get; set; }

        public AlertButton NegativeButton { get; set; }
    }

    public class RateBox
    {
        private static readonly RateBox instance = new RateBox();

        public static RateBox Instance
        {
            get { return instance; }
        }

        /// <summary>The popup that shows the prompt (set by the game).</summary>
        public IAlertPlatformAdapter AlertAdapter { get; set; }

        /// <summary>True once the player chose to rate or to never rate.</summary>
        public bool Done { get; private set; }

        /// <summary>A null button title leaves that button out.</summary>
        public void Show(string title, string message, string rateButton, string postponeButton, string rejectButton)
        {
            if (Done || AlertAdapter == null)
            {
                return;
            }

            AlertAdapter.Show(new Alert
            {
                Title = title,
                Message = message,
                PositiveButton = rateButton == null ? null : new AlertButton(rateButton, () => Done = true),
                NeutralButton = postponeButton == null ? null : new AlertButton(postponeButton, () => { }),
                NegativeButton = rejectButton == null ? null : new AlertButton(rejectButton, () => Done = true)
            });
        }
    }
}
