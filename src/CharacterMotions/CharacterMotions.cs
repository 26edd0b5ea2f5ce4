/*
 * Named value sets for character motion: body motion clips, eye saccade patterns, facial
 * expressions, animation layers, eyelid shots, unit roles and mouth shapes. They hold no logic,
 * only integer values.
 */
namespace CharacterMotions
{
    public enum Body
    {
        Stand0,
        MainDance,
        StartAction,
        SeriesComp,
        Fanser,
        MiniGame,
        EndAction
    }

    public enum EyeSaccadeType
    {
        None = -1,
        A,
        B,
        C
    }

    public enum Facial
    {
        None,
        Default,
        Smile,
        Anger,
        Sad,
        Kime,
        Surprise,
        Custom
    }

    public enum Layers
    {
        /// <summary>
        /// None is -1, so the named layers number from 0 (BodyLayer) to 4 (FacialLayer).
        /// </summary>
        None = -1,
        BodyLayer,
        LidLayer,
        EyeLayer,
        MouthLayer,
        FacialLayer
    }

    public enum LidShotType
    {
        Open,
        Blink,
        Sleepy,
        Close,
        WinkL,
        WinkR
    }

    public enum MotionUnitType
    {
        All,
        Oshimen,
        BackDancer
    }

    public enum MouthType
    {
        None = -1,
        A,
        I,
        U,
        E,
        O,
        N,
        Close
    }

    public enum NewFacialType
    {
        Default,
        Pops,
        Dance,
        Melody,
        Rock
    }
}
