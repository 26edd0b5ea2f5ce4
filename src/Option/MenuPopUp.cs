/*
 * Option menu pop-ups, from VolumeSetting at 0 to Help at 5.
 */
namespace Option
{
    public enum MenuPopUp
    {
        VolumeSetting = 0,
        AdjustTop,
        AdjustExample,
        AdjustTap,
        Policy,
        Help
    }
}
