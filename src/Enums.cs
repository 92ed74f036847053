/*
 * Groups the enums shared by settings buttons, resettable objects and direction values.
 */
using UnityEngine;

public static class Enums
{
    /// <summary>
    /// Values are explicit: the settings pairs start at 10 with On even and Off odd, Display1 to
    /// Display4 run 16 to 19, and VersionInformation sits apart at 100.
    /// </summary>
    public enum DataTypes
        {
            None = 0,
            VersionInformation = 100,

            MusicOn = 10,
            MusicOff = 11,

            SoundOn = 12,
            SoundOff = 13,

            SnapOn = 14,
            SnapOff = 15,

            Display1 = 16,
            Display2 = 17,
            Display3 = 18,
            Display4 = 19
        }

        public enum ButtonTypes
        {
            None = 0,
            SoundToggle = 1,
            SnapTurnToggle = 2,
            MusicToggle = 3,
            Selection1 = 4,
            Selection2 = 5,
            Selection3 = 6
        }

        public enum ActiveObjects
        {
            FrisbeeOrHoop
        }

        public enum Directions
        {
            None = 0,
            Left = 1,
            Right = 2
        }
        
}
