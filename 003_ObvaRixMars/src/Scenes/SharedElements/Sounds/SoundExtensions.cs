/*
 * Maps a weapon type string to the Sound played when that weapon shoots.
 */
namespace ObvaRix.Mars.Scenes.SharedElements.Sounds
{
    public static class SoundExtensions
    {
        public static Sound GetShootSound(string type)
        {
            Sound sound;
            switch (type)
            {
                case "pistol":
                    sound = Sound.PistolClip;
                    break;
                case "asm":
                    sound = Sound.AsmClip;
                    break;
                case "shotgun":
                    sound = Sound.ShotgunClip;
                    break;
                case "machine-gun":
                    sound = Sound.MachinegunClip;
                    break;
                case "sniper-rifle":
                    sound = Sound.RifleClip;
                    break;
                case "smg":
                    sound = Sound.SmgClip;
                    break;
                // Any unrecognised type, including null, falls back to the pistol clip, so the
                // method always returns a Sound.
                default:
                    sound = Sound.PistolClip;
                    break;
            }

            return sound;
        }
    }
}
