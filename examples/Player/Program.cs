using System;
using UnityEngine.SceneManagement;
using UnityPlayer;
using ObvaRix.Mars.Navigation;

namespace ObvaRix.Mars.Player
{
    /// <summary>
    /// Starts the game as the Unity player does: loads the Root scene, builds its objects and runs
    /// the player loop in real time, printing the log, until the Menu scene is active or the Root
    /// scene shows its error popup.
    /// </summary>
    public static class Program
    {
        private const int FrameRate = 60;

        public static int Main(string[] args)
        {
            RootScene.Build();
            PlayerLoop.Run(() => MenuActive() || RootScene.OpenPopup() != null, FrameRate);

            var popup = RootScene.OpenPopup();
            if (popup != null)
            {
                Console.WriteLine("Popup: " + popup.TitleText + " - " + popup.BodyText);
                return 1;
            }

            Console.WriteLine("The Menu scene is active.");
            return 0;
        }

        private static bool MenuActive()
        {
            return SceneManager.GetActiveScene().name == WxScene.Menu.GetNameScene();
        }
    }
}
