/*
 * Lamp kinds numbered 0 to 4, in the order Intro, BeforeSabi, Sabi, Outro.
 */
namespace Stage
{
    public enum LampType
    {
        None = 0,
        Intro = 1,
        BeforeSabi = 2,
        Sabi = 3,
        Outro = 4
    }
}
